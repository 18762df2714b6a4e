/// <summary>
/// Keyboard shortcut permission levels, from no input through all shortcuts to any-key clear.
/// </summary>
public enum ShortCutMode
{
    NoKeyboardInputAllowed,
    OnlyEsc,
    OnlyGUINoSwitching,
    AllShortCuts,
    AnyKeyClear
}
