/*
 * What the player earned in the last battle, as the server keeps it until the garage has shown it:
 * the outcome, the RP of each reward category, the bonuses, the premium players who shared theirs,
 * the tier, and the standard and premium totals of the hero bonus panel.
 */
using System.Collections.Generic;

internal sealed class LastBattleRewards
{
    public ResultType result;
    public uint levelRewardPoints;
    public uint completedGoalsReward;
    public uint repairReward;
    public uint defendingReward;
    public uint protectReward;
    public uint killsReward;
    public uint assistReward;
    public uint upkeepReward;
    public uint scoutReward;
    public uint spotBonus;
    public uint winReward;
    public float underdogBonus;
    public bool isFirstMatch;
    public bool isRanked;
    public List<string> premiumUsers = new List<string>();
    public string currentTier;
    public uint kipContribution;
    public GameModeType gameMode;
    public uint standardRp;
    public uint premiumRp;
    public uint standardXp;
    public uint premiumXp;
}
