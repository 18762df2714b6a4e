/// <summary>
/// Display styles for the top bar, with Default as zero.
/// </summary>
public enum TopBarStyle
{
    Default,
    OffScreen,
    FullScreenInterface,
    TimerHidden
}
