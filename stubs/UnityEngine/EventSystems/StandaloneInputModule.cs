// Stand-in for the Unity engine: UnityEngine.EventSystems.StandaloneInputModule. Pointer events
// are not sent here (there is no UI geometry); the component exists as the scene's input module.
namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : UIBehaviour
    {
    }
}
