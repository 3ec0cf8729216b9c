// Stand-in for the Spine runtime (Spine.Animation): a named animation of a skeleton. The skeleton
// art is missing, so every animation is a placeholder of zero length.
namespace Spine
{
    public class Animation
    {
        readonly string name;

        /// <summary>Length in seconds (internal in Spine, read by the game).</summary>
        public float duration;

        internal Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public string Name
        {
            get { return name; }
        }

        public float Duration
        {
            get { return duration; }
        }
    }
}
