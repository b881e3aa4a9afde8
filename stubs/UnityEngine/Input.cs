// Stand-in for UnityEngine.Input (Unity engine): the pointer, touches and keys of the current frame, as the host or a test sets them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly bool[] s_Held = new bool[3];
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButton(int button) { return s_Held[button]; }

        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

        public static int touchCount { get { return s_Touches.Length; } }

        public static Touch GetTouch(int index) { return s_Touches[index]; }

        /// <summary>For the host and tests: moves the pointer and holds or releases the (left) button.</summary>
        public static void SetMouse(Vector2 position, bool down)
        {
            mousePosition = new Vector3(position.x, position.y, 0f);
            s_Held[0] = down;
        }

        /// <summary>For the host and tests: the key counts as pressed down during the next frame.</summary>
        public static void PressKey(KeyCode key) { s_KeysDown.Add(key); }

        /// <summary>For the host and tests: the touches of the next frame (kept until changed).</summary>
        public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

        internal static void EndFrame() { s_KeysDown.Clear(); }

        internal static void Reset()
        {
            EndFrame();
            for (int i = 0; i < 3; i++) s_Held[i] = false;
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
