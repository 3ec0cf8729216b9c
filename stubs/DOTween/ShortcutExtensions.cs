// Stand-in for DOTween (DG.Tweening.ShortcutExtensions): tweens of a Transform's position, scale
// and rotation, and killing a component's tweens. Each tween's target is the component, so a
// destroyed object's tweens are killed.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static Tweener To<T>(Component target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> interpolate)
        {
            ValueTweener<T> tweener = new ValueTweener<T>(getter, setter, endValue, duration, interpolate);
            tweener.target = target;
            return tweener;
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }

        static float Snap(float f, bool snapping)
        {
            return snapping ? (float)Math.Round(f) : f;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration, Interpolate.Vector3Lerp);
        }

        /// <summary>Moves only x; the other axes keep whatever they are at each update.</summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            // DOTween's DOMoveX also takes a snapping flag that rounds x to whole numbers; this
            // stub has no such parameter, so x is never rounded.
            return To(target, () => target.position.x, x =>
            {
                Vector3 p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, duration, Interpolate.FloatLerp);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration, Interpolate.FloatLerp);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration, Interpolate.Vector3Lerp);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            // As with DOMoveX, this stub has no snapping parameter, which DOTween's DOLocalMoveX
            // has, so x is never rounded here.
            return To(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration, Interpolate.FloatLerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = Snap(y, snapping);
                target.localPosition = p;
            }, endValue, duration, Interpolate.FloatLerp);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.localScale, v => target.localScale = v, endValue, duration, Interpolate.Vector3Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Turns to the given Euler angles the short way round.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            // DOTween's DORotate also takes a RotateMode (Fast by default); this stub has no mode
            // parameter and always turns each Euler axis the short way round.
            return To(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, Interpolate.EulerShortest);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            // Like DORotate, this takes no RotateMode, unlike DOTween, and always turns each local
            // Euler axis the short way round.
            return To(target, () => target.localRotation.eulerAngles, v => target.localRotation = Quaternion.Euler(v.x, v.y, v.z), endValue, duration, Interpolate.EulerShortest);
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return To(target, () => target.rotation, q => target.rotation = q, endValue, duration, Interpolate.QuaternionSlerp);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return To(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, Interpolate.QuaternionSlerp);
        }

        /// <summary>Punches localScale toward punch and back to where it was.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return To(target, () => target.localScale, v => target.localScale = v, punch, duration, Interpolate.Punch(vibrato, elasticity));
        }

        /// <summary>Punches localPosition toward punch and back to where it was.</summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            return To(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), punch, duration, Interpolate.Punch(vibrato, elasticity));
        }

        /// <summary>Kills the tweens made on this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Kill(target, complete);
        }
    }
}
