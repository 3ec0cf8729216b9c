// Stand-in for DOTween's ease equations (DG.Tweening.Core.Easing): maps linear progress 0..1 to
// eased progress by the standard formulas of each ease.
using System;

namespace DG.Tweening
{
    internal static class EaseFunctions
    {
        /// <summary>
        /// The Back eases here always overshoot by this fixed amount, while DOTween takes the
        /// overshoot from the tween's ease settings and uses this value only as the default.
        /// </summary>
        const float BackOvershoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            double x = t;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return (float)(1 - Math.Cos(x * Math.PI / 2));
                case Ease.OutSine:
                    return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InOutSine:
                    return (float)(-(Math.Cos(Math.PI * x) - 1) / 2);
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return t * (2 - t);
                case Ease.OutCubic:
                    return (float)(1 - Math.Pow(1 - x, 3));
                case Ease.InOutCubic:
                    return (float)(x < 0.5 ? 4 * x * x * x : 1 - Math.Pow(2 - 2 * x, 3) / 2);
                case Ease.OutQuart:
                    return (float)(1 - Math.Pow(1 - x, 4));
                case Ease.InExpo:
                    return x <= 0 ? 0f : (float)Math.Pow(2, 10 * x - 10);
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1 - (x - 1) * (x - 1));
                case Ease.InBack:
                    return (float)((BackOvershoot + 1) * x * x * x - BackOvershoot * x * x);
                case Ease.OutBack:
                    return (float)(1 + (BackOvershoot + 1) * Math.Pow(x - 1, 3) + BackOvershoot * Math.Pow(x - 1, 2));
                default:
                    throw new ArgumentOutOfRangeException("ease");
            }
        }
    }
}
