// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect. Nothing is laid out here; the scroll
// rect holds its normalized positions and its viewport.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform viewport { get; set; }
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
    }
}
