/// <summary>
/// Lock and free modes, one lock variant ignoring key input, plus undefined.
/// </summary>
public enum Mode
{
    Lock,
    Free,
    LockNoKeyInput,
    undefined
}
