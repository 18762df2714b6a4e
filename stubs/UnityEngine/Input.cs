/* Stand-in for the engine's Input: there is no input device, so no key or button is ever down,
   every axis reads 0 and the mouse stays at the origin. */
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static string inputString
        {
            get { return string.Empty; }
        }

        public static bool GetKey(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }

        public static bool anyKeyDown
        {
            get { return false; }
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }
    }
}
