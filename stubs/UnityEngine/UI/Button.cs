// Stand-in for the Unity engine: UnityEngine.UI.Button; a click is `onClick.Invoke()`.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }
}
