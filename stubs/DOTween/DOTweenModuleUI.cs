// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI, and the TextMesh Pro DOFade of
// DOTween Pro): fades and colours a UI Graphic (Image, TextMeshProUGUI, SkeletonGraphic).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        /// <summary>Tweens only the alpha of the graphic's colour.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.To(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, Interpolate.FloatLerp);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return ShortcutExtensions.To(target, () => target.color, c => target.color = c, endValue, duration, Interpolate.ColorLerp);
        }
    }
}
