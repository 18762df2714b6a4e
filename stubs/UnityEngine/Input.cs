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
        private static readonly bool[] heldButtons = new bool[3];
        private static bool[] downButtons = new bool[3], upButtons = new bool[3];
        private static bool[] pendingDownButtons = new bool[3], pendingUpButtons = new bool[3];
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

        public static void SetMouseButton(int button, bool pressed)
        {
            if (heldButtons[button] != pressed)
            {
                heldButtons[button] = pressed;
                (pressed ? pendingDownButtons : pendingUpButtons)[button] = true;
            }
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
            get { return downKeys.Count > 0 || System.Array.IndexOf(downButtons, true) >= 0; }
        }

        public static bool GetMouseButton(int button)
        {
            return heldButtons[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return downButtons[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return upButtons[button];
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
            downButtons = pendingDownButtons;
            upButtons = pendingUpButtons;
            pendingDownButtons = new bool[3];
            pendingUpButtons = new bool[3];
        }

        internal static void Reset()
        {
            heldKeys.Clear();
            System.Array.Clear(heldButtons, 0, heldButtons.Length);
            axes.Clear();
            mousePosition = Vector3.zero;
            AdvanceFrame();
            AdvanceFrame();
        }
    }
}
