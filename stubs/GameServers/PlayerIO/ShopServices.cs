/* Stand-in of the shop services: buying cubes, renting robots, the community robot shop and the
   platform purchase steps. The server holds no prices: a purchase is recorded in the user's store
   and the wallet is returned as it stands. */
using System;
using System.Collections.Generic;
using PlayerIOClient;

namespace GameServers
{
    internal static class ShopServices
    {
        const string Rentals = "rentals";
        const string Transactions = "transactions";

        internal static void Register()
        {
            // buy cubes: count, then id and quantity pairs; they join the inventory that LoadInventory
            // returns. The reply is the wallet, then the count and each bought cube with the
            // quantity now owned
            MessageRouter.Add(85249296, call =>
            {
                Dictionary<uint, uint> owned = call.User.Table<uint, uint>(PlayerServices.Inventory);
                uint count = call.Request.GetUInt(0);
                List<object> reply = new List<object>();
                reply.Add(call.User.Get(PlayerServices.SoftCurrency, 0u));
                reply.Add(call.User.Get(PlayerServices.HardCurrency, 0u));
                reply.Add(count);
                for (uint i = 0; i < count; i++)
                {
                    uint cubeId = call.Request.GetUInt(1 + i * 2);
                    uint quantity = call.Request.GetUInt(2 + i * 2);
                    uint before;
                    owned.TryGetValue(cubeId, out before);
                    owned[cubeId] = before + quantity;
                    reply.Add(cubeId);
                    reply.Add(owned[cubeId]);
                }
                return reply.ToArray();
            });
            // rent a robot: transaction id, transaction type, build; the reply is the type, the
            // time of the transaction and the currency paid in
            MessageRouter.Add(85248748, call =>
            {
                call.User.List<Message>(Rentals).Add(call.Request);
                return new object[] { call.Request.GetInt(1), DateTime.UtcNow.Ticks, 0 };
            });
            MessageRouter.Add(85249218, call => new object[] { 0u, 0u, 0u, 0u });   // claim shop earnings
            MessageRouter.Add(85248956, call => new object[] { 0u, 0u, 0u, 0u });   // shop earnings
            MessageRouter.Add(85248798, call => new object[] { 0 });                // community robots: none
            MessageRouter.Add(85248180, call => BlankRobotRecord());
            // item data by id: none stored, so no bytes
            MessageRouter.Add(85248828, call => new object[] { new byte[0] });
            MessageRouter.Add(85249142, call =>
            {
                call.User.List<Message>(Transactions).Add(call.Request);
                return new object[0];
            });
            MessageRouter.Add(85249258, call => new object[0]);                     // finalise a platform transaction
        }

        /* A community robot record with every field empty: id, name, creator, description, comment
           count, rating, rating weight, visits, robot class, updates, last update, public,
           disabled, group, created, current players, total players, favourite votes. */
        static object[] BlankRobotRecord()
        {
            return new object[]
            {
                0u, string.Empty, string.Empty, string.Empty, 0u, 0.0, 0.0, 0u, 0, 0u, 0L, false, false, string.Empty, 0L, 0u, 0u, 0u
            };
        }
    }
}
