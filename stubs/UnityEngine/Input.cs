/* Stand-in for the engine's Input: there is no input device, so it keeps the keys, mouse buttons,
   axes and mouse position it is given (SetKey, SetMouseButton, SetAxis, mousePosition). A key or
   button given as pressed or released reads as down or up for the next frame only, as a device
   read at the start of that frame would. */
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> downKeys = new HashSet<KeyCode>(), upKeys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> pendingDownKeys = new HashSet<KeyCode>(), pendingUpKeys = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        public static string inputString
        {
            get { return string.Empty; }
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed ? heldKeys.Add(key) : heldKeys.Remove(key))
            {
                (pressed ? pendingDownKeys : pendingUpKeys).Add(key);
            }
        }

        /* A mouse button is held as its key, KeyCode.Mouse0 on. */
        public static void SetMouseButton(int button, bool pressed)
        {
            SetKey(KeyCode.Mouse0 + button, pressed);
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static bool GetKey(KeyCode key)
        {
            return heldKeys.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return upKeys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return downKeys.Contains(key);
        }

        public static bool anyKeyDown
        {
            get { return downKeys.Count > 0; }
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        /* At the start of a frame: what was pressed or released since the last frame is down or up in this one. */
        internal static void AdvanceFrame()
        {
            downKeys = pendingDownKeys;
            upKeys = pendingUpKeys;
            pendingDownKeys = new HashSet<KeyCode>();
            pendingUpKeys = new HashSet<KeyCode>();
        }

        internal static void Reset()
        {
            heldKeys.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
            AdvanceFrame();
            AdvanceFrame();
        }
    }
}
