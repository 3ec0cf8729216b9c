// Stand-in for the Spine runtime (Spine.TrackEntry): one animation playing on a track of an
// AnimationState.
namespace Spine
{
    public class TrackEntry
    {
        readonly Animation animation;
        internal readonly bool loop;
        internal readonly float delay;
        internal TrackEntry next;
        internal bool completedOnce;

        /// <summary>Seconds played on the track (internal in Spine, written by the game).</summary>
        public float trackTime;

        /// <summary>Raised each time the animation reaches its end (each loop when looping).</summary>
        public event AnimationState.TrackEntryDelegate Complete;

        internal TrackEntry(Animation animation, bool loop, float delay)
        {
            this.animation = animation;
            this.loop = loop;
            this.delay = delay;
        }

        public Animation Animation
        {
            get { return animation; }
        }

        /// <summary>Seconds into the animation where it starts playing.</summary>
        public float AnimationStart { get; set; }

        internal void OnComplete()
        {
            completedOnce = true;
            if (Complete != null)
            {
                Complete(this);
            }
        }
    }
}
