/* Stand-in for the engine's KeyCode: the keyboard and mouse keys, with the engine's numbers. */
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Comma = 44,
        Period = 46,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        L = 108,
        M = 109,
        Q = 113,
        R = 114,
        S = 115,
        V = 118,
        W = 119,
        PageUp = 280,
        PageDown = 281,
        F1 = 282,
        F2 = 283,
        F5 = 286,
        F6 = 287,
        F8 = 289,
        F12 = 293,
        RightShift = 303,
        LeftShift = 304,
        LeftControl = 306,
        LeftAlt = 308
    }
}
