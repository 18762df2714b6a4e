/// <summary>
/// Overclock view contract that adds and removes level views, and a level-up reply carrying a ready
/// flag with start tick, end tick and duration.
/// </summary>
internal interface OverclockViewBase
{
    void AddLevelView(Simulation.OverclockLevelView levelView);
    void RemoveLevelView(Simulation.OverclockLevelView levelView);
}

internal struct LevelUpResponse
{
    public bool IsReady;
    public uint StartTick;
    public uint EndTick;
    public uint Duration;
}
