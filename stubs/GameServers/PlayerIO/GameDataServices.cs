/* Stand-in of the services that hand out the game's tables (cube stats, item lists, tiers, level
   table, overclocker levels, requirements, ...). The server holds no game data of its own, so
   each table answers empty: a zero count, or zeros where the caller reads single values. */
namespace GameServers
{
    internal static class GameDataServices
    {
        internal static void Register()
        {
            // tables read as a count followed by that many entries
            int[] emptyTables =
            {
                85249545, // cube list
                85249023, // cube list, second form
                85248591, // special items
                85248534, // tiers
                85238523, // overclocker levels
                85248431, // level table
                85248979, // robot shop item config
                85249814, // online player counts
            };
            for (int i = 0; i < emptyTables.Length; i++)
            {
                MessageRouter.Add(emptyTables[i], call => new object[] { 0 });
            }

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
