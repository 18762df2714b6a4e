/*
 * Records a player's score in the battle stats and, when the slot is the player's own, awards that
 * score as experience, raised by a percentage while the premium timer runs. The injector fills the
 * four properties, Inject receives the player record, and Execute needs both.
 */
using System;
using Svelto.Command;
using Svelto.IoC;

internal sealed class AwardExperienceCommand : ICommand, IInjectableCommand
{
    PlayerRecordData playerData;
    BattleStatsPresenter stats;
    TargetAssignments roster;
    IPlayerLevelAdvancementController advancementController;
    PremiumTimer xpBoost;
	
    [Inject]
    public BattleStatsPresenter Stats
    {
        get
        {
            return stats;
        }
        set
        {
            stats = value;
        }
    }

    [Inject]
    public TargetAssignments Roster
    {
        private get
        {
            return roster;
        }
        set
        {
            roster = value;
        }
    }

    [Inject]
    public IPlayerLevelAdvancementController AdvancementController
    {
        private get
        {
            return advancementController;
        }
        set
        {
            advancementController = value;
        }
    }

    [Inject]
    public PremiumTimer XpBoost
    {
        private get
        {
            return xpBoost;
        }
        set
        {
            xpBoost = value;
        }
    }

    public ICommand Inject(object userData)
    {
        // The as-cast leaves playerData null when userData is not a PlayerRecordData, so Execute
        // needs a PlayerRecordData here.
        playerData = userData as PlayerRecordData;
        return this;
    }

    public void Execute()
    {
        // The stat is set for every slot, before the player-slot check.
        Stats.SetStatValue(playerData.GetSlotIndex(), InGameStatId.Score, playerData.GetChecksum());

        if (Roster.IsPlayerSlot(playerData.GetSlotIndex()))
        {
            uint score = playerData.GetChecksum();
            if (XpBoost.IsTimerRunning())
            {
                // Each rank adds one percent: rank 25 gives 1.25, so a checksum of 200 becomes 250
                // after rounding.
                float multiplier = 1.0f + (XpBoost.GetRank() * 0.01f);
                score = (uint)Math.Round((float)playerData.GetChecksum() * multiplier);
            }
            AdvancementController.UpdatePlayerXP(score);
        }
    }
}
