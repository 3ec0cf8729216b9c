// Stand-in for the Spine runtime (Spine.AnimationState): the tracks of animations that a skeleton
// component plays. Its component advances it on the engine stand-in's frame loop (see
// Spine.Unity.SpineLoop). The animations have zero length, so an animation set on a track
// completes on the next update that moves time forward, and a looping one completes on every
// such update until it is replaced or cleared.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        internal AnimationState(SkeletonData data)
        {
            this.data = data;
            TimeScale = 1f;
        }

        public float TimeScale { get; set; }

        /// <summary>Plays the animation on the track now, replacing what the track plays or queues.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(data.FindAnimation(animationName), loop, 0f);
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>
        /// Queues the animation after the last one of the track: it starts once that one has
        /// completed and played for delay seconds, or at once on an empty track.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                return SetAnimation(trackIndex, animationName, loop);
            }
            while (last.next != null)
            {
                last = last.next;
            }
            last.next = new TrackEntry(data.FindAnimation(animationName), loop, delay);
            return last.next;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < tracks.Count)
            {
                tracks[trackIndex] = null;
            }
        }

        public void ClearTracks()
        {
            tracks.Clear();
        }

        /// <summary>
        /// Moves the tracks on by deltaTime seconds. Entries set during this update (by Complete
        /// handlers) wait for the next one.
        /// </summary>
        internal void Update(float deltaTime)
        {
            float delta = deltaTime * TimeScale;
            if (delta <= 0f)
            {
                return;
            }
            TrackEntry[] current = tracks.ToArray();
            for (int i = 0; i < current.Length; i++)
            {
                TrackEntry entry = current[i];
                if (entry == null || GetCurrent(i) != entry)
                {
                    continue;
                }
                entry.trackTime += delta;
                if (entry.completedOnce && entry.next != null && entry.trackTime >= entry.next.delay)
                {
                    tracks[i] = entry.next;
                }
                else if (!entry.completedOnce || entry.loop)
                {
                    entry.OnComplete();
                }
            }
        }
    }
}
