/* Stand-in for the engine's Gizmos and GUI: editor and immediate-mode drawing; nothing is drawn,
   the colours are kept. */
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static void Label(Rect position, string text)
        {
        }
    }
}
