/*
 * What the controls screen saves and loads the player's bindings through (InputSaveManager).
 */
internal interface IInputSaveManager
{
}
