/// <summary>
/// Overclock view contract that adds and removes level views, and a level-up reply carrying whether
/// there is a level-up to show, the new level, the experience and the CPU it brings.
/// </summary>
internal interface OverclockViewBase
{
    void AddLevelView(Simulation.OverclockLevelView levelView);
    void RemoveLevelView(Simulation.OverclockLevelView levelView);
}

internal struct LevelUpResponse
{
    public bool haveData;
    public uint level;
    public uint experience;
    public uint cpu;
}
