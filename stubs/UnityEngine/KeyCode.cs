/* Stand-in for the engine's KeyCode: the keyboard and mouse keys, with the engine's numbers. */
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        C = 99,
        F12 = 293,
        RightShift = 303,
        LeftShift = 304,
        LeftControl = 306
    }
}
