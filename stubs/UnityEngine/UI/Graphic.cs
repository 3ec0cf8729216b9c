// Stand-in for the Unity engine: UnityEngine.UI.Graphic and MaskableGraphic, the base of the UI
// images. Nothing is drawn; a graphic holds its colour, material and raycast flag.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

        // Sizes the rect to the graphic's own size; a graphic with no image of its own keeps its size.
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
