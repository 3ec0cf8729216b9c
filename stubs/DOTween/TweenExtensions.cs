// Stand-in for DOTween (DG.Tweening.TweenExtensions): control of a tween once made. Tweens nested
// in a sequence follow their sequence.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active && t.parent == null)
            {
                t.isPlaying = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t.active && t.parent == null)
            {
                t.isPlaying = false;
            }
            return t;
        }

        /// <summary>False once the tween is killed.</summary>
        public static bool IsActive(this Tween t)
        {
            return t.active;
        }

        /// <summary>Kills the tween; with complete it is first sent to its end.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.active || t.parent != null)
            {
                return;
            }
            if (complete)
            {
                t.CompleteInternal();
            }
            t.KillInternal();
        }

        /// <summary>Puts the tween back to its start, delay included, and pauses it.</summary>
        public static void Rewind(this Tween t)
        {
            if (!t.active || t.parent != null)
            {
                return;
            }
            t.RewindInternal();
            t.isPlaying = false;
        }

        /// <summary>The length of all loops without the delay; infinite loops last forever.</summary>
        public static float Duration(this Tween t)
        {
            return t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops;
        }
    }
}
