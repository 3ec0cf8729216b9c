// Stand-in for the Unity engine: UnityEngine.UI.RawImage, holding its texture rectangle.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }
}
