/*
 * Defines the contracts for components that take character input, and the axes that input is read
 * on. Every interface here extends IAuthorityComponent, so any implementer also takes
 * InputCharacterData directly through HandleCharacterInput. The three listener interfaces add a
 * pair of methods to add and remove a callback that is handed each input.
 */
using System;

#region Interfaces
internal interface IAuthorityComponent : IInputComponent, Svelto.ES.Legacy.IComponent
{
    void HandleCharacterInput(InputCharacterData data);
}

internal interface IInputCharacterRegistrar : IAuthorityComponent, IInputComponent, Svelto.ES.Legacy.IComponent
{
    void AddCharacterInputHandler(Action<InputCharacterData> onInput);
    void RemoveCharacterInputHandler(Action<InputCharacterData> onInput);
}

internal interface IInputCharacterObserver : IAuthorityComponent, IInputComponent, Svelto.ES.Legacy.IComponent
{
    void AddCharacterListener(Action<InputCharacterData> onInput);
    void RemoveCharacterListener(Action<InputCharacterData> onInput);
}

internal interface IInputListener : IAuthorityComponent, IInputComponent, Svelto.ES.Legacy.IComponent
{
    void AddCharacterInputHandler(Action<InputCharacterData> onInput);
    void RemoveCharacterInputHandler(Action<InputCharacterData> onInput);
}
#endregion

/// <summary>
/// Values are implicit from zero, HORIZONTAL 0 up to OVERCLOCK_LEVEL_DOWN 22, so inserting a member
/// renumbers every later one.
/// </summary>
public enum CharacterInputAxis
{
    HORIZONTAL,
    VERTICAL,
    JUMP,
    CROUCH,
    MOUSE_X,
    MOUSE_Y,
    FIRE_1,
    FIRE_2,
    ZOOM_IN_OUT,
    PULSE_AR,
    TOGGLE_LIGHT,
    SPOT,
    RELOAD,
    SELECT_CUBE,
    SHOW_SCORE,
    SHOW_MAP,
    MAP_PING_DANGER,
    MAP_PING_MOVE_HERE,
    MAP_PING_GOING_HERE,
    ACCEPT_SURRENDER,
    DECLINE_SURRENDER,
    OVERCLOCK_LEVEL_UP,
    OVERCLOCK_LEVEL_DOWN,
}
