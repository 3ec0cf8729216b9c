// Stand-in for the Unity engine: UnityEngine.Screen, a portrait 1080x1920 screen by default.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Screen
    {
        private const int DefaultWidth = 1080;
        private const int DefaultHeight = 1920;

        static Screen()
        {
            EngineLoop.Resetting += () => { width = DefaultWidth; height = DefaultHeight; };
        }

        public static int width { get; private set; } = DefaultWidth;
        public static int height { get; private set; } = DefaultHeight;

        // Changes the size as a device rotation or window resize would, and tells the UI as Unity does.
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            if (Screen.width == width && Screen.height == height) return;
            Screen.width = width;
            Screen.height = height;
            foreach (UIBehaviour behaviour in Object.FindObjectsOfType<UIBehaviour>())
            {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy) behaviour.RaiseRectTransformDimensionsChange();
            }
        }
    }
}
