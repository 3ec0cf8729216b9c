// Stand-in for the Unity engine: UnityEngine.UI.Toggle. Turning a toggle on turns off the other
// toggles of its group.
namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        private bool on;
        private ToggleGroup toggleGroup;

        public bool isOn
        {
            get { return on; }
            set
            {
                on = value;
                if (on && toggleGroup != null) toggleGroup.TurnOffAllBut(this);
            }
        }

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                if (toggleGroup != null) toggleGroup.toggles.Remove(this);
                toggleGroup = value;
                if (toggleGroup == null) return;
                toggleGroup.toggles.Add(this);
                if (on) toggleGroup.TurnOffAllBut(this);
            }
        }
    }
}
