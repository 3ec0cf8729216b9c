// Stand-in for the Unity engine: UnityEngine.UI.ToggleGroup, the toggles of which at most one is on.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        internal void TurnOffAllBut(Toggle keep)
        {
            foreach (Toggle toggle in toggles.ToArray())
            {
                if (toggle != keep && toggle.isOn) toggle.isOn = false;
            }
        }
    }
}
