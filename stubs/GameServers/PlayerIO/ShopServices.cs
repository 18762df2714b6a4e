/* Stand-in of the shop services: the wallet, buying and selling cubes, renting robots, buying
   robots and premium time, the community robot shop and the platform purchase steps. The server
   holds no prices and no robots of its own: a purchase is recorded in the user's store and the
   wallet is returned as it stands. */
using System;
using System.Collections.Generic;
using PlayerIOClient;

namespace GameServers
{
    internal static class ShopServices
    {
        const string Rentals = "rentals";
        const string Transactions = "transactions";

        /* The robots of the curated robot shop: each id, price (GC), name, description, address,
           level, count, sprite, key, label, feature text, feature address and whether it is on
           sale. Empty unless given. */
        public static readonly List<object[]> RobotShopItems = new List<object[]>();

        /* The saved model of each curated robot, by id; a robot without one has an empty model. */
        public static readonly Dictionary<uint, byte[]> RobotModels = new Dictionary<uint, byte[]>();

        /* The cost tiers of community robots: the highest robot ranking of the tier and five
           prices. Empty unless given. */
        public static readonly List<uint[]> CostTiers = new List<uint[]>();

        /* The cube depot's catalogue: each cube's id, soft price, hard price, whether it is hidden
           and whether it cannot be bought with GC. Empty unless given. */
        public static readonly List<object[]> Catalogue = new List<object[]>();

        /* The tech tree: each node's cube id, hex cell (x, y, z), tier, player level, level-up,
           unlocks, the count of its links and their cube ids. Empty unless given. */
        public static readonly List<object[]> TechTree = new List<object[]>();

        /* The premium time offers: each name and price (GC). Empty unless given. */
        public static readonly List<object[]> PremiumProducts = new List<object[]>();

        /* The robots of the community shop, each a record as BlankRobotRecord lists its values.
           Empty unless given. */
        public static readonly List<object[]> CommunityRobots = new List<object[]>();

        /* The promo codes the server knows, with the message each gives. Empty unless given. */
        public static readonly Dictionary<string, string> PromoCodes = new Dictionary<string, string>();

        internal static void Register()
        {
            // the wallet: soft and hard currency
            MessageRouter.Add("LoadWallet", call => new object[] { call.User.Get(PlayerServices.SoftCurrency, 0u), call.User.Get(PlayerServices.HardCurrency, 0u) });
            // buy and sell cubes: count, then id and packed count pairs (bought for soft currency in
            // bits 0-9, for hard currency in bits 10-19, sold from bit 20); the cubes join or leave
            // the inventory that LoadInventory returns. The reply is the wallet, then the count and
            // each cube with the quantity now owned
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
                    uint packed = call.Request.GetUInt(2 + i * 2);
                    uint bought = (packed & 0x3FFu) + ((packed >> 10) & 0x3FFu);
                    uint sold = packed >> 20;
                    uint before;
                    owned.TryGetValue(cubeId, out before);
                    owned[cubeId] = before + bought > sold ? before + bought - sold : 0u;
                    reply.Add(cubeId);
                    reply.Add(owned[cubeId]);
                }
                return reply.ToArray();
            });
            // rent a robot: transaction id, transaction type, build; the reply is the type, the
            // time of the transaction and the currency paid in
            MessageRouter.Add(85248748, call =>
            {
                call.User.List<Message>(Transactions).Add(call.Request);
                call.User.Table<uint, long>(Rentals)[(uint)call.Request.GetLong(0)] = DateTime.UtcNow.Ticks;
                return new object[] { call.Request.GetInt(1), DateTime.UtcNow.Ticks, 0 };
            });
            // delete a rental by the robot's id; the reply is the id
            MessageRouter.Add("DeleteRental", call =>
            {
                call.User.Table<uint, long>(Rentals).Remove(call.Request.GetUInt(0));
                return new object[] { call.Request.GetUInt(0) };
            });
            // take a robot out of the community shop; the reply is its id
            MessageRouter.Add("RemoveShopSubmission", call => new object[] { call.Request.GetUInt(0) });
            // buy a curated robot by id: its model, tier 0 and no cubes listed with it
            MessageRouter.Add("PurchaseRobot", call =>
            {
                call.User.List<Message>(Transactions).Add(call.Request);
                return new object[] { Model(call.Request.GetUInt(0)), 0u, 0 };
            });
            // buy premium time by offer index: the wallet, then the premium time left (days,
            // hours, minutes, seconds), none as the server has no offers
            MessageRouter.Add("BuyPremium", call =>
            {
                call.User.List<Message>(Transactions).Add(call.Request);
                return new object[] { call.User.Get(PlayerServices.SoftCurrency, 0u), call.User.Get(PlayerServices.HardCurrency, 0u), 0, 0, 0, 0 };
            });
            MessageRouter.Add(85249218, call => new object[] { 0u, 0u, 0u, 0u });   // claim shop earnings
            MessageRouter.Add(85248956, call => new object[] { 0u, 0u, 0u, 0u });   // shop earnings
            MessageRouter.Add(85248798, call => Table(CommunityRobots));            // community robots
            MessageRouter.Add(85248180, call => BlankRobotRecord());
            // the curated robots: the count, then the values of each
            MessageRouter.Add(85248979, call => Table(RobotShopItems));
            // a curated robot's model by its id
            MessageRouter.Add(85248828, call => new object[] { Model(call.Request.GetUInt(0)) });
            // the cost tiers: the count, then the six values of each
            MessageRouter.Add(85249023, call =>
            {
                List<object> values = new List<object>();
                values.Add(CostTiers.Count);
                foreach (uint[] tier in CostTiers)
                {
                    foreach (uint value in tier)
                    {
                        values.Add(value);
                    }
                }
                return values.ToArray();
            });
            MessageRouter.Add(85249142, call =>
            {
                call.User.List<Message>(Transactions).Add(call.Request);
                return new object[0];
            });
            MessageRouter.Add(85249258, call => new object[0]);                     // finalise a platform transaction
        }

        /* A table as its count followed by the values of each entry. */
        internal static object[] Table(List<object[]> entries)
        {
            List<object> values = new List<object>();
            values.Add(entries.Count);
            foreach (object[] entry in entries)
            {
                values.AddRange(entry);
            }
            return values.ToArray();
        }

        static byte[] Model(uint robotId)
        {
            byte[] model;
            return RobotModels.TryGetValue(robotId, out model) ? model : new byte[0];
        }

        /* The user's rentals: the count, then for each a record with the robot's id, the time of
           the rental twice and three flags left false. */
        internal static object[] RentalRecords(UserStore user)
        {
            Dictionary<uint, long> rentals = user.Table<uint, long>(Rentals);
            List<object> values = new List<object>();
            values.Add(rentals.Count);
            foreach (KeyValuePair<uint, long> rental in rentals)
            {
                values.AddRange(BlankRobotRecord(rental.Key));
                values.Add(rental.Value);
                values.Add(rental.Value);
                values.Add(false);
                values.Add(false);
                values.Add(false);
            }
            return values.ToArray();
        }

        /* A community robot record with every field but the id empty: id, name, creator,
           description, comment count, rating, rating weight, visits, robot class, updates, last
           update, public, disabled, group, created, current players, total players, favourite
           votes. */
        static object[] BlankRobotRecord(uint id = 0u)
        {
            return new object[]
            {
                id, string.Empty, string.Empty, string.Empty, 0u, 0.0, 0.0, 0u, 0, 0u, 0L, false, false, string.Empty, 0L, 0u, 0u, 0u
            };
        }
    }
}
