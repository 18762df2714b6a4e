/// <summary>
/// Declares a component that receives editing input as InputEditingData, and the named editing
/// actions that input can carry.
/// </summary>
internal interface IInputEditingHandler : IInputComponent, Svelto.ES.Legacy.IComponent
{
    void HandleEditingInput(InputEditingData inputData);
}

public enum EditingInputAxis
{
    ROTATE_CUBE,
    QUIT,
    MIRROR_MODE,
    MOVE_MIRROR_LINE,
    NUDGE_ROBOT_X,
    NUDGE_ROBOT_Y,
    NUDGE_ROBOT_Z,
    MULTIPLIER_AND_TOGGLE_CURSOR,
}
