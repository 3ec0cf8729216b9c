// Stand-in for the Unity engine: UnityEngine.Camera, an orthographic camera looking along +z.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        // The first enabled camera tagged "MainCamera", else the first camera found.
        public static Camera main
        {
            get
            {
                Camera[] cameras = FindObjectsOfType<Camera>();
                foreach (Camera camera in cameras)
                {
                    if (camera.enabled && camera.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return cameras.Length > 0 ? cameras[0] : null;
            }
        }

        // Screen pixels (0,0 bottom left) to world units; z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3(
                eye.x + (position.x / Screen.width * 2f - 1f) * halfWidth,
                eye.y + (position.y / Screen.height * 2f - 1f) * halfHeight,
                eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3(
                ((position.x - eye.x) / halfWidth + 1f) * 0.5f * Screen.width,
                ((position.y - eye.y) / halfHeight + 1f) * 0.5f * Screen.height,
                position.z - eye.z);
        }
    }
}
