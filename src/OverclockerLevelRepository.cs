/*
 * Holds overclocker level data keyed by uint id, plus one TwelveValueRecord group. Both are set
 * from outside, and the getters return what was stored.
 */
using System.Collections.Generic;
using Simulation;

sealed class OverclockerLevelRepository
{
    Dictionary<uint, OverclockerLevelData> upgradeLevelDataList;
    TwelveValueRecord levelGroup;

    public ICollection<uint> GetLevelIds()
    {
        return upgradeLevelDataList.Keys;
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown id, and NullReferenceException if SetLevels was
    /// never called.
    /// </summary>
    public OverclockerLevelData GetLevel(uint key)
    {
        return upgradeLevelDataList[key];
    }

    public void SetLevelGroup(TwelveValueRecord group)
    {
        this.levelGroup = group;
    }

    public void SetLevels(Dictionary<uint, OverclockerLevelData> upgradeLevelData)
    {
        upgradeLevelDataList = upgradeLevelData;
    }

    public TwelveValueRecord GetLevelGroup()
    {
        return levelGroup;
    }
}
