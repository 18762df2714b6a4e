/* Stand-in of the services the loading after login asks for beyond the game tables: the cube
   catalogue, the tech tree, the premium products, the remote data pair, the garage slot cost,
   the overclocker advancement values and the player's unlocked items. The server holds no game
   data, so tables answer empty and values zero (the catalogue, the tech tree and the premium
   offers answer what ShopServices holds, empty unless given); the unlocked items are the ones
   kept in the user's store. */
using System.Collections.Generic;

namespace GameServers
{
    internal static class LoadingServices
    {
        internal const string UnlockedItems = "unlockedItems";

        internal static void Register()
        {
            // tables read as a count followed by that many entries
            // the cube catalogue (ShopServices.Catalogue): the count, then each cube's id, soft and
            // hard price, hidden flag and not-for-GC flag
            MessageRouter.Add("LoadCatalogue", call => ShopServices.Table(ShopServices.Catalogue));
            // the tech tree (ShopServices.TechTree)
            MessageRouter.Add("LoadTechTree", call => ShopServices.Table(ShopServices.TechTree));
            // the premium time offers (ShopServices.PremiumProducts): the count, then each name and price
            MessageRouter.Add("LoadPremiumProducts", call => ShopServices.Table(ShopServices.PremiumProducts));
            MessageRouter.Add("FetchData", call => new object[] { 0u, 0u });
            MessageRouter.Add("LoadGarageSlotCost", call => new object[] { 0f });
            MessageRouter.Add("LoadOverclockerAdvancement", call =>
            {
                object[] values = new object[12];
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = 0u;
                }
                return values;
            });
            MessageRouter.Add("LoadUnlockedItems", call =>
            {
                List<uint> items = call.User.List<uint>(UnlockedItems);
                List<object> reply = new List<object>();
                reply.Add(items.Count);
                foreach (uint item in items)
                {
                    reply.Add(item);
                }
                return reply.ToArray();
            });
        }
    }
}
