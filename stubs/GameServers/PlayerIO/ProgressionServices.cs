/* Stand-in of the services that tell the garage what the last battle brought: the rewards earned
   and a level-up waiting to be shown, each kept in the user's store under its key and handed out
   once, then dropped; with none kept, the reply says there is nothing to show. The game server
   stand-in leaves them there when it ends a battle (BattleEnded), with what it awarded: the points
   are added to the player's, the level follows the game data's level table, and the player's
   stats and count of battles played grow. */
using System.Collections.Generic;

namespace GameServers
{
    public static class ProgressionServices
    {
        /* object[]: level, experience, cpu */
        public const string PendingLevelUp = "pendingLevelUp";

        /* object[]: the values of the last-results reply after its leading flag */
        public const string LastResults = "lastResults";

        /* int: the battles the player has ended */
        internal const string BattlesPlayed = "battlesPlayed";

        /* The player stats (PlayerServices.PlayerStats) that count what a battle's stat adds. */
        static readonly Dictionary<InGameStatId, int> countedStats = new Dictionary<InGameStatId, int>
        {
            { InGameStatId.Kill, 85276171 },
            { InGameStatId.KillAssist, 85276167 },
            { InGameStatId.DestroyedCubes, 85276209 },
            { InGameStatId.HealCubes, 85276194 },
        };

        internal static void Register()
        {
            MessageRouter.Add("LoadPlayerLevelUp", call =>
            {
                object[] levelUp = Take(call.User, PendingLevelUp);
                return levelUp == null ? new object[] { false, 0u, 0u, 0u } : Flagged(levelUp);
            });
            MessageRouter.Add("LoadLastResults", call =>
            {
                object[] results = Take(call.User, LastResults);
                return results == null ? new object[] { false } : Flagged(results);
            });
        }

        /* A battle ended: the points it brought, won or lost, the last value of each of the player's
           stats in it and the points each stat brought. */
        internal static void BattleEnded(UserStore user, bool won, uint points, Dictionary<InGameStatId, uint> stats, Dictionary<InGameStatId, uint> earned)
        {
            uint level = user.Get(PlayerServices.Level, 0u);
            uint total = user.Get(PlayerServices.TotalRp, 0u) + points;
            user.Set(PlayerServices.TotalRp, total);
            List<uint[]> levels = GameDataServices.LevelTable;
            uint reached = level;
            while (reached + 1 < levels.Count && levels[(int)reached + 1][0] <= total)
            {
                reached++;
            }
            if (reached > level)
            {
                user.Set(PlayerServices.Level, reached);
                user.Set(PendingLevelUp, new object[] { reached, total, levels[(int)reached][1] });
            }
            // result, points, then the points of each stat in the reply's order, no underdog bonus,
            // first match or ranked, no premium players, no tier, the protonium points, the mode,
            // and the standard and premium points and experience
            user.Set(LastResults, new object[]
            {
                (int)(won ? ResultType.Win : ResultType.Loss), points,
                Value(earned, InGameStatId.DestroyedCubes), Value(earned, InGameStatId.HealCubes),
                Value(earned, InGameStatId.DestroyedCubesDefendingTheBase), Value(earned, InGameStatId.DestroyedCubesInProtection),
                Value(earned, InGameStatId.Kill), Value(earned, InGameStatId.KillAssist), Value(earned, InGameStatId.HealAssist),
                Value(earned, InGameStatId.Scout), Value(earned, InGameStatId.Spot), Value(earned, InGameStatId.BaseCaptureClassicMode),
                0f, false, false, 0, string.Empty, Value(earned, InGameStatId.DestroyedProtoniumCubes), (int)GameModeType.Normal,
                points, 0u, points, 0u
            });
            Dictionary<string, string[]> playerStats = user.Table<string, string[]>(PlayerServices.PlayerStats);
            foreach (KeyValuePair<InGameStatId, int> counted in countedStats)
            {
                string key = StringResolver.ResolveString(counted.Value);
                string[] kept;
                playerStats.TryGetValue(key, out kept);
                uint count = kept == null ? 0u : uint.Parse(kept[0]);
                playerStats[key] = new[] { (count + Value(stats, counted.Key)).ToString(), kept == null ? string.Empty : kept[1] };
            }
            string[] best;
            string bestKey = StringResolver.ResolveString(85276377);
            if (!playerStats.TryGetValue(bestKey, out best) || uint.Parse(best[0]) < points)
            {
                playerStats[bestKey] = new[] { points.ToString(), best == null ? string.Empty : best[1] };
            }
            user.Set(BattlesPlayed, user.Get(BattlesPlayed, 0) + 1);
        }

        static uint Value(Dictionary<InGameStatId, uint> values, InGameStatId stat)
        {
            uint value;
            values.TryGetValue(stat, out value);
            return value;
        }

        static object[] Take(UserStore user, string key)
        {
            object[] values = user.Get<object[]>(key, null);
            user.Set(key, null);
            return values;
        }

        static object[] Flagged(object[] values)
        {
            object[] reply = new object[values.Length + 1];
            reply[0] = true;
            values.CopyTo(reply, 1);
            return reply;
        }
    }
}
