// Stand-in for the Unity engine: UnityEngine.UI.HorizontalLayoutGroup. Children are not laid out
// here; the component exists to be enabled or disabled.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : UIBehaviour
    {
    }
}
