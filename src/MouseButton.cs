/// <summary>
/// Mouse buttons numbered 0 for left, 1 for right and 2 for middle, the same as Unity's mouse
/// button indices.
/// </summary>
public enum MouseButton
{
    LEFT = 0,
    RIGHT,
    MIDDLE
}
