// Stand-in for DOTween's typed tweener (DG.Tweening.Core.TweenerCore): reads its start value
// through a getter, writes the interpolated value through a setter.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly T endValue;
        readonly Func<T, T, float, T> interpolate;
        T startValue;

        /// <summary>interpolate(start, end, t) must also extrapolate for t beyond 0..1 (eases that
        /// overshoot, incremental loops).</summary>
        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> interpolate)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.interpolate = interpolate;
            TweenManager.Add(this);
        }

        internal override void Startup()
        {
            if (!TargetGone)
            {
                startValue = getter();
            }
        }

        internal override void Apply(int loop, float t)
        {
            if (loopType == LoopType.Incremental)
            {
                t += loop;
            }
            setter(interpolate(startValue, endValue, t));
        }
    }
}
