/* Part of the game server stand-in (GameServer): what it awarded the connected player in a
   battle, read off the events it sent him (his score, the value of each of his stats and the score
   each stat brought, the result) and, when it ends the game, handed to the player's store, which
   it shares with the PlayerIO stand-in (ProgressionServices.BattleEnded). The player is the one
   whose machine the client registered. */
using System.Collections.Generic;
using NetworkEvents;

namespace GameServers
{
    static class BattleAwards
    {
        static string player;
        static uint score;
        static bool won;
        static readonly Dictionary<InGameStatId, uint> stats = new Dictionary<InGameStatId, uint>();
        static readonly Dictionary<InGameStatId, uint> earned = new Dictionary<InGameStatId, uint>();

        internal static void Reset()
        {
            player = null;
            score = 0u;
            won = false;
            stats.Clear();
            earned.Clear();
        }

        internal static void Received(NetworkEvent networkEvent, byte[] data)
        {
            if (networkEvent == NetworkEvent.RegisterNewMachine)
            {
                player = new CommandParameters(data).playerName;
            }
        }

        internal static void Sent(NetworkEvent networkEvent, byte[] data)
        {
            switch (networkEvent)
            {
                case NetworkEvent.UpdateGameStats:
                    ScoreEvent stat = new ScoreEvent(data);
                    if (stat.GetPlayerId() == GameServer.PlayerId)
                    {
                        uint before;
                        earned.TryGetValue(stat.GetStatId(), out before);
                        earned[stat.GetStatId()] = before + stat.GetScore() - score;
                        stats[stat.GetStatId()] = stat.GetStatValue();
                        score = stat.GetScore();
                    }
                    break;
                case NetworkEvent.UpdateGameScore:
                    PlayerRecordData record = new PlayerRecordData(data);
                    if (record.GetSlotIndex() == GameServer.PlayerId)
                    {
                        score = record.GetChecksum();
                    }
                    break;
                case NetworkEvent.GameWon:
                case NetworkEvent.GameWonBaseDestroyed:
                    won = true;
                    break;
                case NetworkEvent.EndGame:
                    if (player != null)
                    {
                        ProgressionServices.BattleEnded(PlayerIOServer.User(player), won, score, stats, earned);
                    }
                    Reset();
                    break;
            }
        }
    }
}
