// Stand-in for the Unity engine: UnityEngine.Physics2D, RaycastHit2D and Collider2D. There is no
// physics world here, so a raycast hits nothing.
namespace UnityEngine
{
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return new RaycastHit2D();
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; private set; }
    }

    public class Collider2D : Behaviour
    {
    }
}
