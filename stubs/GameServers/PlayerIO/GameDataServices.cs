/* Stand-in of the services that hand out the game's tables (cube stats, item lists, tiers, level
   table, overclocker levels, requirements, ...). The server holds no game data of its own, so
   each table answers empty: a zero count, or zeros where the caller reads single values. The
   cube list answers what CubeList holds: by default the starter laser cannon's stats. The
   level table and the tier table answer what LevelTable and TierTable hold: by default the
   plainest configuration, one level and one tier; the overclocker levels what OverclockerLevels
   holds, none by default; the upload limits what the community shop (ShopServices) holds. */
using System.Collections.Generic;

namespace GameServers
{
    internal static class GameDataServices
    {
        /* The cube list: for each weapon cube type its id, damage, range, fire rate, ammo, whether
           automatic, projectile count, spread, whether it charges, splashes, homes and hits at
           once, weapon category, cost, cooldown (ms), lowest and highest accuracy, recoil, whether
           protected and healing, and CPU. By default the laser cannon, with a cooldown of 250 ms. */
        public static readonly List<object[]> CubeList = new List<object[]>
        {
            new object[] { 2295832803u, 0f, 0u, 0f, 0, false, 1, 0f, false, false, false, true, 1u, 0u, 250u, 0f, 0f, 0f, false, false, 5u }
        };

        /* The level table: for each level from 0, the points it starts at and the CPU it gives. */
        public static readonly List<uint[]> LevelTable = new List<uint[]> { new uint[] { 0u, 1000u } };

        /* The tier table: for each tier from 1, the highest robot ranking it holds, two CPU limits
           (0: none), its name and its fusion shield value. */
        public static readonly List<object[]> TierTable = new List<object[]> { new object[] { 300000f, 0u, 0u, "1", 0u } };

        /* The overclocker levels: for each level its key, the clock cycles it needs and its 29
           multipliers. None by default. */
        public static readonly List<object[]> OverclockerLevels = new List<object[]>();

        internal static void Register()
        {
            // tables read as a count followed by that many entries
            int[] emptyTables =
            {
                85248591, // special items
                85249814, // online player counts
            };
            for (int i = 0; i < emptyTables.Length; i++)
            {
                MessageRouter.Add(emptyTables[i], call => new object[] { 0 });
            }

            MessageRouter.Add(85249545, call => Rows(CubeList));                  // cube list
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
            MessageRouter.Add(85248534, call => Rows(TierTable));                 // tier table
            MessageRouter.Add(85238523, call => Rows(OverclockerLevels));         // overclocker levels
            MessageRouter.Add(85249194, call => new object[] { 0u });             // classic mode requirement
            MessageRouter.Add(85249173, call => new object[] { 0u });             // arena requirement
            MessageRouter.Add(85248456, call => new object[] { 0u, 0u });         // league battle parameters
            // the upload limits: how many robots the player has in the community shop, and how many it may
            MessageRouter.Add("GetPerformanceLevels", call => new object[] { ShopServices.Submissions(call.User), ShopServices.MaxSubmissions });
            MessageRouter.Add(85248489, call => new object[] { 0, 0f });          // load balancing: no groups, ratio
            MessageRouter.Add(85238272, call => new object[] { 0, 0f, 0f });      // fusion towers: no upgrades, bonus range
            MessageRouter.Add(85250040, call => new object[] { 0f, 0f });         // server time
            // battle resource rates: the rate for each count of towers held (none), the minutes the
            // rate multiplier starts and ends at, the highest multiplier, the bonus for each kill count
            MessageRouter.Add("LoadRespawnTimeData", call => new object[] { 1u, 0f, 0, 0, 1f, 1u, 0f });
        }

        /* A table as its reply reads it: the count of rows, then each row's values in turn. */
        static object[] Rows(List<object[]> rows)
        {
            List<object> values = new List<object>();
            values.Add(rows.Count);
            foreach (object[] row in rows)
            {
                values.AddRange(row);
            }
            return values.ToArray();
        }
    }
}
