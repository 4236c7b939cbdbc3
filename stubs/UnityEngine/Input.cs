// Stand-in for the Unity engine (UnityEngine): Input, fed by the host through Host.Touch, Host.Key,
// Host.Mouse and Host.Scroll before a frame; the first touch also moves the mouse, as on a phone.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, S = 115, W = 119, X = 120, Z = 122, Mouse0 = 323 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>(), pendingUp = new HashSet<KeyCode>();
        static readonly List<Touch> touchList = new List<Touch>();
        static readonly Dictionary<int, Touch> pendingTouches = new Dictionary<int, Touch>();
        static Vector3 mouse, pendingMouse;
        static float scroll, pendingScroll;

        public static Vector3 mousePosition { get { return mouse; } }

        public static bool anyKey { get { return keys.Count > 0 || touchList.Count > 0; } }

        public static int touchCount { get { return touchList.Count; } }

        public static Touch GetTouch(int index) { return touchList[index]; }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

        /// <summary>
        /// Only "Mouse ScrollWheel" is read here, and any other axis name gives 0 in this stub.
        /// Unity instead reads the named axis from the project's input settings and throws for a
        /// name that is not defined there.
        /// </summary>
        public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? scroll : 0f; }

        internal static void Key(KeyCode key, bool pressed) { (pressed ? pendingDown : pendingUp).Add(key); }

        internal static void SetMouse(Vector3 position) { pendingMouse = position; }

        internal static void SetScroll(float delta) { pendingScroll = delta; }

        internal static void SetTouch(int finger, Vector2 position, TouchPhase phase)
        {
            pendingTouches[finger] = new Touch { fingerId = finger, position = position, phase = phase };
        }

        internal static void BeginFrame()
        {
            down.Clear();
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touchList.Count; i++)
            {
                Touch t = touchList[i];
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                touchList[i] = t;
            }
            foreach (Touch t in pendingTouches.Values)
            {
                int i = touchList.FindIndex(x => x.fingerId == t.fingerId);
                Touch n = t;
                n.deltaPosition = i < 0 ? Vector2.zero : t.position - touchList[i].position;
                if (i < 0) touchList.Add(n); else touchList[i] = n;
                if (n.fingerId == touchList[0].fingerId)
                {
                    pendingMouse = n.position;
                    if (n.phase == TouchPhase.Began) pendingDown.Add(KeyCode.Mouse0);
                    if (n.phase == TouchPhase.Ended || n.phase == TouchPhase.Canceled) pendingUp.Add(KeyCode.Mouse0);
                }
            }
            pendingTouches.Clear();
            foreach (KeyCode k in pendingDown) if (keys.Add(k)) down.Add(k);
            foreach (KeyCode k in pendingUp) keys.Remove(k);
            pendingDown.Clear();
            pendingUp.Clear();
            mouse = pendingMouse;
            scroll = pendingScroll;
            pendingScroll = 0f;
        }

        internal static void Reset()
        {
            keys.Clear(); down.Clear(); pendingDown.Clear(); pendingUp.Clear();
            touchList.Clear(); pendingTouches.Clear();
            mouse = pendingMouse = Vector3.zero;
            scroll = pendingScroll = 0f;
        }
    }

    public static partial class Host
    {
        public static void Touch(int finger, Vector2 position, TouchPhase phase) { Input.SetTouch(finger, position, phase); }

        public static void Key(KeyCode key, bool pressed) { Input.Key(key, pressed); }

        public static void Mouse(Vector3 position) { Input.SetMouse(position); }

        public static void Scroll(float delta) { Input.SetScroll(delta); }
    }
}
