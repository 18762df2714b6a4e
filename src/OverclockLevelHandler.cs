/// <summary>
/// Switches overclock level views to their inactive mode.
/// </summary>
internal sealed class OverclockLevelHandler : OverclockViewBase
{
    public OverclockLevelHandler()
    {
    }

    public void AddLevelView(Simulation.OverclockLevelView aView)
    {
        aView.SwitchToNotActiveMode();
    }

    public void RemoveLevelView(Simulation.OverclockLevelView aView)
    {
    }
}
