/* Stand-in of the services that hand out the game's tables (cube stats, item lists, tiers, level
   table, overclocker levels, requirements, ...). The server holds no game data of its own, so
   each table answers empty: a zero count, or zeros where the caller reads single values. The
   level table answers what LevelTable holds (empty unless given). */
using System.Collections.Generic;

namespace GameServers
{
    internal static class GameDataServices
    {
        /* The level table: for each level from 0, the points it starts at and the CPU it gives. */
        public static readonly List<uint[]> LevelTable = new List<uint[]>();

        internal static void Register()
        {
            // tables read as a count followed by that many entries
            int[] emptyTables =
            {
                85249545, // cube list
                85248591, // special items
                85248534, // tiers
                85238523, // overclocker levels
                85249814, // online player counts
            };
            for (int i = 0; i < emptyTables.Length; i++)
            {
                MessageRouter.Add(emptyTables[i], call => new object[] { 0 });
            }

            // level table: the count, then each level's starting points and CPU
            MessageRouter.Add(85248431, call =>
            {
                List<object> values = new List<object>();
                values.Add(LevelTable.Count);
                foreach (uint[] level in LevelTable)
                {
                    values.Add(level[0]);
                    values.Add(level[1]);
                }
                return values.ToArray();
            });
            MessageRouter.Add(85249194, call => new object[] { 0u });             // classic mode requirement
            MessageRouter.Add(85249173, call => new object[] { 0u });             // arena requirement
            MessageRouter.Add(85248456, call => new object[] { 0u, 0u });         // league battle parameters
            MessageRouter.Add("GetPerformanceLevels", call => new object[] { 0u, 0u });
            MessageRouter.Add(85248489, call => new object[] { 0, 0f });          // load balancing: no groups, ratio
            MessageRouter.Add(85238272, call => new object[] { 0, 0f, 0f });      // fusion towers: no upgrades, bonus range
            MessageRouter.Add(85250040, call => new object[] { 0f, 0f });         // server time
        }
    }
}
