// Stand-in for the Unity engine: UnityEngine.EventSystems.UIBehaviour, the base of the UI
// components, with the messages as protected virtuals.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnRectTransformDimensionsChange() { }

        internal void RaiseRectTransformDimensionsChange() { OnRectTransformDimensionsChange(); }
    }
}
