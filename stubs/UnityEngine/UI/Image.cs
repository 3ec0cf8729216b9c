// Stand-in for the Unity engine: UnityEngine.UI.Image, holding its sprite (nothing is drawn).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private Sprite overridden;

        public Sprite sprite { get; set; }

        // The sprite shown in place of `sprite` while set.
        public Sprite overrideSprite { get { return overridden != null ? overridden : sprite; } set { overridden = value; } }

        public float alphaHitTestMinimumThreshold { get; set; }

        public override void SetNativeSize()
        {
            // The stand-in's sprites keep no rect of their own, so a sprite's size is its texture's.
            Sprite shown = overrideSprite;
            if (shown != null && shown.texture != null) rectTransform.sizeDelta = new Vector2(shown.texture.width, shown.texture.height);
        }
    }
}
