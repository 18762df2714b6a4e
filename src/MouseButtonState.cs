/// <summary>
/// Mouse button states, from up and down through click, double click and drag.
/// </summary>
public enum MouseButtonState
{
    UP,
    DOWN,
    CLICK,
    DOUBLE_CLICK,
    DRAG
}
