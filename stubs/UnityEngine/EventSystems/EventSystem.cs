// Stand-in for the Unity engine: UnityEngine.EventSystems.EventSystem. The first enabled event
// system is current. There is no UI geometry here: RaycastAll reports the active objects that a
// test has put under the pointer through the stand-in-only list `pointerTargets`, nearest first.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        // Stand-in only: the objects under the pointer, nearest first.
        public static readonly List<GameObject> pointerTargets = new List<GameObject>();

        static EventSystem()
        {
            EngineLoop.Resetting += () => { systems.Clear(); pointerTargets.Clear(); };
        }

        public static EventSystem current { get { return systems.Count > 0 ? systems[0] : null; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            systems.Add(this);
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
            base.OnDisable();
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (GameObject target in pointerTargets)
            {
                if (target != null && target.activeInHierarchy) raycastResults.Add(new RaycastResult { gameObject = target });
            }
        }
    }
}
