// Stand-in for the Unity engine: UnityEngine.Bounds (an axis-aligned box).
namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 extents;

        public Vector3 center { get; set; }
        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }

        // Inside or on the faces.
        public bool Contains(Vector3 point)
        {
            Vector3 c = center;
            return point.x >= c.x - extents.x && point.x <= c.x + extents.x
                && point.y >= c.y - extents.y && point.y <= c.y + extents.y
                && point.z >= c.z - extents.z && point.z <= c.z + extents.z;
        }
    }
}
