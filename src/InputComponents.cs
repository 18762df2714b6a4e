/*
 * The input components the input plugin hands single key presses to: the fire key, the primary
 * key, the game-mode key and the fourth action key.
 */
internal interface FireInputComponent : IInputComponent
{
    void OnFireInput();
}

internal interface PrimaryInputComponent : IInputComponent
{
    void OnPrimaryInput();
}

internal interface GameModeComponent : IInputComponent
{
    void OnGameModeInput();
}

internal interface QuaternaryInputComponent : IInputComponent
{
    void OnQuaternaryInput();
}
