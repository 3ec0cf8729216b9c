// Stand-in for the Unity engine: UnityEngine.ParticleSystem. No particles are drawn; a system
// plays from Play until Stop, or, when not looping, until its duration has passed on the frame loop.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private static readonly HashSet<ParticleSystem> playing = new HashSet<ParticleSystem>(ReferenceEqualityComparer.Instance);

        static ParticleSystem()
        {
            EngineLoop.Advance += deltaTime =>
            {
                foreach (ParticleSystem system in new List<ParticleSystem>(playing))
                {
                    if (system == null) { playing.Remove(system); continue; }
                    system.playedTime += deltaTime;
                    if (!system.looping && system.playedTime >= system.duration) playing.Remove(system);
                }
            };
            EngineLoop.Resetting += () => playing.Clear();
        }

        private float duration = 5f;
        private bool looping = true;
        private Color startColor = Color.white;
        private float playedTime;

        public MainModule main { get { return new MainModule(this); } }

        public bool isPlaying { get { return playing.Contains(this); } }

        public void Play()
        {
            if (playing.Add(this)) playedTime = 0f;
        }

        public void Stop() { playing.Remove(this); }

        public bool IsAlive() { return isPlaying; }

        // Unity's module: a view onto its system, so writing through a copy changes the system.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration { get { return system.duration; } set { system.duration = value; } }
            public bool loop { get { return system.looping; } set { system.looping = value; } }
            public MinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value.color; } }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color) { this.color = color; }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }
}
