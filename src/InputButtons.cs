/*
 * The names of the engine's input axes the code reads directly.
 */
internal static class InputButtons
{
    public const string MOUSE_WHEEL = "Mouse ScrollWheel";
}
