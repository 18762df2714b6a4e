/*
 * Data holder pairing the minimum points of the current level with a CPU power value, set directly
 * or through the constructor.
 */
using System.Runtime.CompilerServices;

public sealed class LevelUpData
{
    public LevelUpData()
    {
    }

    public LevelUpData(uint minimumPointsForCurrentLevel, uint cpuPower)
    {
        this.minimumPointsForCurrentLevel = minimumPointsForCurrentLevel;
        this.cpuPower = cpuPower;
    }

    public uint minimumPointsForCurrentLevel;

    public uint cpuPower;
}
