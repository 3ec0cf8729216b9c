// Stand-in for the Unity engine: UnityEngine.UI.Selectable, the base of buttons and toggles.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public Graphic targetGraphic { get; set; }
    }
}
