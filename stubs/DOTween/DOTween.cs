// Stand-in for DOTween (DG.Tweening.DOTween): makes sequences and generic tweens. Tweens are not
// pooled here, so the capacity and cache calls have nothing to size or clear.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(getter, setter, endValue, duration, Interpolate.FloatLerp);
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return new ValueTweener<Vector2>(getter, setter, endValue, duration, Interpolate.Vector2Lerp);
        }

        /// <summary>Tweens start on first use here; the settings change nothing in this stand-in.</summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
        }

        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
        }

        public static void ClearCachedTweens()
        {
        }
    }
}
