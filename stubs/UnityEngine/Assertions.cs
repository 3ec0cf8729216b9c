// Stand-in for the Unity engine: the UnityEngine.Assertions namespace, which src/ imports but uses
// nothing from.
namespace UnityEngine.Assertions
{
}
