// Stand-in for the Unity engine: UnityEngine.AudioSource. There is no sound here; a source keeps
// its volume and, from Play until Stop, counts its playback time on the frame loop.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private static readonly HashSet<AudioSource> playing = new HashSet<AudioSource>(ReferenceEqualityComparer.Instance);

        static AudioSource()
        {
            EngineLoop.Advance += deltaTime =>
            {
                foreach (AudioSource source in new List<AudioSource>(playing))
                {
                    if (source == null) playing.Remove(source);
                    else source.time += deltaTime;
                }
            };
            EngineLoop.Resetting += () => playing.Clear();
        }

        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public float time { get; private set; }
        public bool isPlaying { get { return playing.Contains(this); } }

        public void Play()
        {
            time = 0f;
            playing.Add(this);
        }

        public void Stop()
        {
            time = 0f;
            playing.Remove(this);
        }
    }
}
