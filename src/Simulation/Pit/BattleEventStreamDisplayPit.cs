/*
 * Adds three game-mode battle messages to the base event stream: a player starting to load Ultra,
 * a reduce beam ranked 2 to 5, and a player firing Ultra. Each handler prefixes a colour tag
 * chosen by the player's team and appends the player's name and the text. It then stores the
 * message with Time.time in battleEvents and refreshes the display. The handlers are attached
 * after the base class's own listeners and detached the same way, with battleEventBroadcaster cast
 * to PitStatsTracker.
 */
using UnityEngine;
using Svelto.IoC;
using Svelto.Context;
using Simulation;


namespace Simulation.Pit
{
    public class BattleEventStreamDisplayPit : BattleEventStreamDisplay
    {
        protected override void RegisterListeners()
        {
            base.RegisterListeners();

            // The cast uses as, so the broadcaster must be a PitStatsTracker; otherwise the variable is
            // null and the subscriptions below throw.
            PitStatsTracker aNewBattleEventBroadcaster = battleEventBroadcaster as PitStatsTracker;

            aNewBattleEventBroadcaster.onProtonTransferBegan += OnChargeTransferBegan;
            aNewBattleEventBroadcaster.onReductionBeamPopped += OnBeamPopped;
            aNewBattleEventBroadcaster.onBaseCharged += OnBaseCharged;
        }

        protected override void DeregisterListeners()
        {
            base.DeregisterListeners();

            PitStatsTracker aNewBattleEventBroadcaster = battleEventBroadcaster as PitStatsTracker;

            // Removes the same three handlers that were added, so a matching register and
            // deregister pair leaves no subscriptions behind.
            aNewBattleEventBroadcaster.onProtonTransferBegan -= OnChargeTransferBegan;
            aNewBattleEventBroadcaster.onReductionBeamPopped -= OnBeamPopped;
            aNewBattleEventBroadcaster.onBaseCharged -= OnBaseCharged;
        }

        void OnChargeTransferBegan(int playerId)
        {
            string newMessage = GetTeamText(playerId) + sharedData.GetPlayerNameFromId(playerId) + " start loading Ultra";
            // Each message is stamped with Time.time when the event arrives.
            BattleEventData battleEventData = new BattleEventData(newMessage, Time.time);
            battleEvents.Add(battleEventData);

            UpdateBattleStreamDisplay();
        }

        void OnBeamPopped(int playerId, uint beamCount)
        {
            // Beams counted below 2 or above 5 are not reported; beamCount 3, for example, posts a
            // message with ScoreCalculator.GetRankLabel(3).
            if (beamCount >= 2 && beamCount <= 5)
            {
                string newMessage = GetTeamText(playerId) + sharedData.GetPlayerNameFromId(playerId) + " Reduce Beam #" + ScoreCalculator.GetRankLabel(beamCount);
                BattleEventData battleEventData = new BattleEventData(newMessage, Time.time);
                battleEvents.Add(battleEventData);

                UpdateBattleStreamDisplay();
            }
        }

        void OnBaseCharged(int playerId)
        {
            string newMessage = GetTeamText(playerId) + sharedData.GetPlayerNameFromId(playerId) + " fired Ultra";
            BattleEventData battleEventData = new BattleEventData(newMessage, Time.time);
            battleEvents.Add(battleEventData);

            UpdateBattleStreamDisplay();
        }

        string GetTeamText(int playerId)
        {
            string teamText;
            // Friendly players get dangerStreamColor and all others get moveStreamColor, written
            // as text between "<color=" and ">".
            if (gameData.IsFriendly(playerId))
            {
                teamText = "<color=" + colorData.dangerStreamColor + ">";
            }
            else
            {
                teamText = "<color=" + colorData.moveStreamColor + ">";
            }

            return teamText;
        }
    }
}
