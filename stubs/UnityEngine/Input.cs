// Stand-in for the Unity engine: UnityEngine.Input and UnityEngine.Touch. There is no device here:
// a test sets the pointer, touches and keys through the stand-in-only setters; a press or release
// counts as "down"/"up" until the frame's Update has run.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<int> buttonsHeld = new HashSet<int>();
        private static readonly HashSet<int> buttonsDown = new HashSet<int>();
        private static readonly HashSet<int> buttonsUp = new HashSet<int>();
        private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        private static Touch[] currentTouches = new Touch[0];

        static Input()
        {
            EngineLoop.Advance += deltaTime => { buttonsDown.Clear(); buttonsUp.Clear(); keysUp.Clear(); };
            EngineLoop.Resetting += () =>
            {
                buttonsHeld.Clear(); buttonsDown.Clear(); buttonsUp.Clear(); keysHeld.Clear(); keysUp.Clear();
                currentTouches = new Touch[0];
                mousePosition = Vector3.zero;
                deviceOrientation = default(DeviceOrientation);
            };
        }

        // The setters are stand-in only.
        public static Vector3 mousePosition { get; set; }
        public static DeviceOrientation deviceOrientation { get; set; }

        public static int touchCount { get { return currentTouches.Length; } }

        public static Touch GetTouch(int index) { return currentTouches[index]; }

        public static bool GetMouseButton(int button) { return buttonsHeld.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }

        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        // Stand-in only: press or release a mouse button.
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && buttonsHeld.Add(button)) buttonsDown.Add(button);
            if (!pressed && buttonsHeld.Remove(button)) buttonsUp.Add(button);
        }

        // Stand-in only: press or release a key.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) keysHeld.Add(key);
            else if (keysHeld.Remove(key)) keysUp.Add(key);
        }

        // Stand-in only: the touches on the screen from now on.
        public static void SetTouches(params Touch[] touches)
        {
            currentTouches = touches ?? new Touch[0];
        }
    }
}
