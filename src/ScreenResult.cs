/*
 * What a screen answers when the navigator opens it: the first group of names says the screen
 * took over (it is now the current screen and its shortcut mode applies), the second that it did
 * not open and the keyboard input goes on as before. The screens name the two answers in their
 * own words, so each word stands for one of the two values.
 */
public enum ScreenResult
{
    TakeOverKeyboardInput = 0,
    Success = TakeOverKeyboardInput,
    Shown = TakeOverKeyboardInput,
    Opened = TakeOverKeyboardInput,
    Normal = TakeOverKeyboardInput,
    OK = TakeOverKeyboardInput,
    Stop = TakeOverKeyboardInput,
    None = TakeOverKeyboardInput,
    NOTHING = TakeOverKeyboardInput,

    PassKeyboardInput = 1,
    Failed = PassKeyboardInput,
    Failure = PassKeyboardInput,
    NotShown = PassKeyboardInput,
    NotOpened = PassKeyboardInput,
    Blocked = PassKeyboardInput,
    GarageIsNotValid = PassKeyboardInput,
    Continue = PassKeyboardInput,
}
