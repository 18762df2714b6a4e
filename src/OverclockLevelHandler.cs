/// <summary>
/// Switches overclock level views to their inactive mode.
/// </summary>
internal sealed class OverclockLevelHandler : OverclockViewBase
{
    public OverclockLevelHandler()
    {
    }

    public void DeactivateOverclockView(Simulation.OverclockLevelView aView)
    {
        aView.SwitchToNotActiveMode();
    }

    public void HandleEmptyOverclockView(Simulation.OverclockLevelView aView)
    {
    }
}
