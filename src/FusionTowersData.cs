/*
 * The fusion towers' settings as the server configures them: the match minutes between which the
 * towers' bonus is updated, and the upgrades by id, each a pair of values.
 */
using System.Collections.Generic;

internal sealed class FusionTowersData
{
    public readonly float updateBonusFromMinute;

    public readonly float updateBonusToMinute;

    public readonly Dictionary<uint, FusionTowersUpgradeData> upgradeData;

    public FusionTowersData(float updateBonusFromMinute, float updateBonusToMinute, Dictionary<uint, FusionTowersUpgradeData> upgradeData)
    {
        this.updateBonusFromMinute = updateBonusFromMinute;
        this.updateBonusToMinute = updateBonusToMinute;
        this.upgradeData = upgradeData;
    }
}

internal sealed class FusionTowersUpgradeData
{
    public readonly float first;

    public readonly float second;

    public FusionTowersUpgradeData(float first, float second)
    {
        this.first = first;
        this.second = second;
    }

    public FusionTowersUpgradeData(FusionTowersUpgradeData other) : this(other.first, other.second)
    {
    }
}
