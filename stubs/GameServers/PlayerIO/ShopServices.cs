/* Stand-in of the shop services: the wallet, buying and selling cubes, renting robots, buying
   robots and premium time, the community robot shop, unlocking the tech tree and the platform
   purchase steps. The server holds no prices and no robots of its own but the tables below: each
   purchase takes the price they hold from the user's wallet (refused when the wallet can't pay
   it) and is recorded in the user's store; the reply carries the wallet as it then stands. */
using System;
using System.Collections.Generic;
using PlayerIOClient;

namespace GameServers
{
    internal static class ShopServices
    {
        const string Rentals = "rentals";
        const string Transactions = "transactions";
        const string PremiumUntil = "premiumUntil";
        const string Earnings = "shopEarnings";

        /* The share of a cube's soft price that selling the cube pays back; the web services serve
           it to the client as the sell income scale. By default the whole price. */
        public static float SellScale = 1f;

        /* How long a rental lasts from the moment it is rented or renewed. */
        public static TimeSpan RentalTime = TimeSpan.FromDays(1);

        /* How many robots one player may have in the community shop. By default five. */
        public static uint MaxSubmissions = 5u;

        /* The premium time each premium offer gives, by the offer's name. None unless given. */
        public static readonly Dictionary<string, TimeSpan> PremiumTimes = new Dictionary<string, TimeSpan>();

        /* The robots of the curated robot shop: each id, price (GC), name, description, address,
           level, count, sprite, key, label, feature text, feature address and whether it is on
           sale. Empty unless given. */
        public static readonly List<object[]> RobotShopItems = new List<object[]>();

        /* The saved model of each curated robot, by id; a robot without one has an empty model. */
        public static readonly Dictionary<uint, byte[]> RobotModels = new Dictionary<uint, byte[]>();

        /* The cost tiers of community robots: the highest robot ranking of the tier, the rent (RP),
           buy (GC) and upload (RP) prices, and what the robot's sender earns when it is rented (RP)
           and when it is bought (GC). Empty unless given. */
        public static readonly List<uint[]> CostTiers = new List<uint[]>();

        /* The cube depot's catalogue: each cube's id, soft price, hard price, whether it is hidden
           and whether it cannot be bought with GC. Empty unless given. */
        public static readonly List<object[]> Catalogue = new List<object[]>();

        /* The tech tree: each node's cube id, hex cell (x, y, z), tier, player level, level-up,
           unlock price (RP), the count of its links and their cube ids. Empty unless given. */
        public static readonly List<object[]> TechTree = new List<object[]>();

        /* The premium time offers: each name and price (GC). Empty unless given. */
        public static readonly List<object[]> PremiumProducts = new List<object[]>();

        /* The robots of the community shop, each a record as BlankRobotRecord lists its values;
           a robot uploaded by a player joins them. Empty unless given. */
        public static readonly List<object[]> CommunityRobots = new List<object[]>();

        /* The promo codes the server knows, with the message each gives. Empty unless given. */
        public static readonly Dictionary<string, string> PromoCodes = new Dictionary<string, string>();

        internal static void Register()
        {
            // the wallet: soft and hard currency
            MessageRouter.Add("LoadWallet", call => new object[] { call.User.Get(PlayerServices.SoftCurrency, 0u), call.User.Get(PlayerServices.HardCurrency, 0u) });
            // buy and sell cubes: count, then id and packed count pairs (bought for soft currency in
            // bits 0-9, for hard currency in bits 10-19, sold from bit 20); the cubes join or leave
            // the inventory that LoadInventory returns. Each is paid at its catalogue price, each
            // sold one pays its soft price by SellScale, rounded up. The reply is the wallet, then
            // the count and each cube with the quantity now owned
            MessageRouter.Add(85249296, call =>
            {
                Dictionary<uint, uint> owned = call.User.Table<uint, uint>(PlayerServices.Inventory);
                uint count = call.Request.GetUInt(0);
                uint softCost = 0u, hardCost = 0u, income = 0u;
                for (uint i = 0; i < count; i++)
                {
                    object[] cube = Entry(Catalogue, call.Request.GetUInt(1 + i * 2));
                    uint packed = call.Request.GetUInt(2 + i * 2);
                    softCost += (packed & 0x3FFu) * (uint)cube[1];
                    hardCost += ((packed >> 10) & 0x3FFu) * (uint)cube[2];
                    income += (packed >> 20) * (uint)Math.Ceiling((uint)cube[1] * SellScale);
                }
                Charge(call.User, softCost, hardCost, income);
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
            // rent, renew or buy a community robot: its id, the transaction type (0: rent, 1: renew,
            // 2: buy), build. Renting and renewing take the rent price of the robot's cost tier in
            // RP and keep the rental until RentalTime after now (or after its end, when that is
            // later); buying takes the buy price plus the robot's capacity in GC and puts the robot
            // in a new garage slot of the player's, selected in place of its rental, with its cube
            // types unlocked in the player's inventory. The robot's sender earns by its tier. The
            // reply is the type, the time of the transaction and the currency paid in (0: RP, 1: GC)
            MessageRouter.Add(85248748, call =>
            {
                uint robotId = (uint)call.Request.GetLong(0);
                int type = call.Request.GetInt(1);
                object[] robot = Entry(CommunityRobots, robotId);
                uint[] tier = Tier((uint)robot[4]);
                Dictionary<uint, long> rentals = call.User.Table<uint, long>(Rentals);
                if (type == 2)
                {
                    Charge(call.User, 0u, tier[2] + (uint)robot[17], 0u);
                    rentals.Remove(robotId);
                    List<string> names = GarageServices.Names(call.User);
                    byte[] model = Model(robotId);
                    call.User.Table<uint, byte[]>(PlayerServices.Machines)[(uint)names.Count] = model;
                    PlayerServices.UnlockCubeTypes(call.User, model);
                    call.User.Set(GarageServices.SelectedSlot, (uint)names.Count);
                    call.User.Set(GarageServices.RentalSelected, false);
                    names.Add((string)robot[1]);
                }
                else
                {
                    Charge(call.User, tier[1], 0u, 0u);
                    long end;
                    rentals.TryGetValue(robotId, out end);
                    rentals[robotId] = Math.Max(end, DateTime.UtcNow.Ticks) + RentalTime.Ticks;
                }
                Earn(robot, type == 2 ? 1 : 0, type == 2 ? tier[5] : tier[4]);
                call.User.List<Message>(Transactions).Add(call.Request);
                return new object[] { type, DateTime.UtcNow.Ticks, type == 2 ? 1 : 0 };
            });
            // delete a rental by the robot's id, the garage's selection back on its owned slot; the
            // reply is the id
            MessageRouter.Add("DeleteRental", call =>
            {
                call.User.Set(GarageServices.RentalSelected, false);
                call.User.Table<uint, long>(Rentals).Remove(call.Request.GetUInt(0));
                return new object[] { call.Request.GetUInt(0) };
            });
            // take one's own robot out of the community shop; the reply is its id
            MessageRouter.Add("RemoveShopSubmission", call =>
            {
                object[] robot = Entry(CommunityRobots, call.Request.GetUInt(0));
                if ((string)robot[13] != call.User.UserId)
                {
                    throw new InvalidOperationException("Not the player's robot");
                }
                CommunityRobots.Remove(robot);
                RobotModels.Remove(call.Request.GetUInt(0));
                return new object[] { call.Request.GetUInt(0) };
            });
            // buy a curated robot by id at its price in GC: its model, tier 0 and no cubes listed with it
            MessageRouter.Add("PurchaseRobot", call =>
            {
                Charge(call.User, 0u, (uint)Entry(RobotShopItems, call.Request.GetUInt(0))[1], 0u);
                call.User.List<Message>(Transactions).Add(call.Request);
                return new object[] { Model(call.Request.GetUInt(0)), 0u, 0 };
            });
            // buy premium time by offer index at its price in GC, adding the offer's premium time:
            // the wallet, then the premium time left (days, hours, minutes, seconds)
            MessageRouter.Add("BuyPremium", call =>
            {
                object[] offer = PremiumProducts[(int)call.Request.GetUInt(0)];
                Charge(call.User, 0u, (uint)offer[1], 0u);
                TimeSpan time;
                PremiumTimes.TryGetValue((string)offer[0], out time);
                call.User.Set(PremiumUntil, Math.Max(call.User.Get(PremiumUntil, 0L), DateTime.UtcNow.Ticks) + time.Ticks);
                call.User.List<Message>(Transactions).Add(call.Request);
                List<object> reply = new List<object> { call.User.Get(PlayerServices.SoftCurrency, 0u), call.User.Get(PlayerServices.HardCurrency, 0u) };
                reply.AddRange(PremiumTimeLeft(call.User));
                return reply.ToArray();
            });
            // claim shop earnings: what was earned is paid into the wallet and starts again from
            // nothing; the reply is what was claimed, as the earnings list it
            MessageRouter.Add(85249218, call =>
            {
                uint[] earned = ShopEarnings(call.User);
                call.User.Set(Earnings, new uint[4]);
                call.User.Set(PlayerServices.SoftCurrency, call.User.Get(PlayerServices.SoftCurrency, 0u) + earned[0]);
                call.User.Set(PlayerServices.HardCurrency, call.User.Get(PlayerServices.HardCurrency, 0u) + earned[1]);
                return new object[] { earned[0], earned[1], earned[2], earned[3] };
            });
            // shop earnings not yet claimed: RP from rentals and GC from purchases of the player's
            // robots, then the count of each
            MessageRouter.Add(85248956, call =>
            {
                uint[] earned = ShopEarnings(call.User);
                return new object[] { earned[0], earned[1], earned[2], earned[3] };
            });
            // community robots by the list's filter: page index (from 1), page size, the robot
            // classes (none: all), only those the player's level makes available, sort mode, the
            // lowest and highest ranking (-1: any), a search text, the field it is searched in
            // (all, creator, name, description) and how (contains, starts, ends, exact), include all
            MessageRouter.Add(85248798, call =>
            {
                Message filter = call.Request;
                List<int> classes = new List<int>();
                for (int i = 0; i < filter.GetInt(2); i++)
                {
                    classes.Add(filter.GetInt(3u + (uint)i));
                }
                uint at = 3u + (uint)classes.Count;
                uint level = call.User.Get(PlayerServices.Level, 0u);
                List<object[]> found = CommunityRobots.FindAll(robot =>
                    (classes.Count == 0 || classes.Contains((int)robot[8]))
                    && (!filter.GetBoolean(at) || (uint)robot[9] <= level)
                    && (filter.GetInt(at + 2) < 0 || (uint)robot[4] >= filter.GetInt(at + 2))
                    && (filter.GetInt(at + 3) < 0 || (uint)robot[4] <= filter.GetInt(at + 3))
                    && Matches(robot, filter.GetString(at + 4), filter.GetInt(at + 5), filter.GetInt(at + 6)));
                int first = (int)Math.Min((filter.GetUInt(0) - 1) * filter.GetUInt(1), (uint)found.Count);
                return Table(found.GetRange(first, (int)Math.Min(filter.GetUInt(1), (uint)(found.Count - first))));
            });
            // the robot the garage offers to rent: the first community robot that is neither the
            // player's own nor rented by the player; a blank record when there is none
            MessageRouter.Add(85248180, call =>
            {
                object[] robot = CommunityRobots.Find(entry => (string)entry[13] != call.User.UserId && !call.User.Table<uint, long>(Rentals).ContainsKey((uint)entry[0]));
                return robot != null ? robot : BlankRobotRecord();
            });
            // the curated robots: the count, then the values of each
            MessageRouter.Add(85248979, call => Table(RobotShopItems));
            // unlock tech tree nodes: the count, then their cube ids; each is paid at its unlock
            // price in RP and joins the unlocked items LoadUnlockedItems returns; refused for a node
            // above the player's level. The reply is the wallet
            MessageRouter.Add("UnlockCubes", call =>
            {
                List<uint> unlocked = call.User.List<uint>(LoadingServices.UnlockedItems);
                uint price = 0u;
                for (uint i = 1; i <= call.Request.GetUInt(0); i++)
                {
                    object[] node = Entry(TechTree, call.Request.GetUInt(i));
                    if ((uint)node[5] > call.User.Get(PlayerServices.Level, 0u))
                    {
                        throw new InvalidOperationException("Player level too low");
                    }
                    price += (uint)node[7];
                }
                Charge(call.User, price, 0u, 0u);
                for (uint i = 1; i <= call.Request.GetUInt(0); i++)
                {
                    unlocked.Add(call.Request.GetUInt(i));
                }
                return new object[] { call.User.Get(PlayerServices.SoftCurrency, 0u), call.User.Get(PlayerServices.HardCurrency, 0u) };
            });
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

        /* The entry of a table whose first value is the given id; refused when there is none. */
        static object[] Entry(List<object[]> table, uint id)
        {
            object[] entry = table.Find(values => (uint)values[0] == id);
            if (entry == null)
            {
                throw new InvalidOperationException("Unknown id " + id);
            }
            return entry;
        }

        /* The cost tier of a robot's ranking: the first whose highest ranking is not below it. */
        static uint[] Tier(uint ranking)
        {
            uint[] tier = CostTiers.Find(values => ranking <= values[0]);
            if (tier == null)
            {
                throw new InvalidOperationException("No cost tier for ranking " + ranking);
            }
            return tier;
        }

        /* Takes the prices from the user's soft (RP) and hard (GC) currency, the soft income paid in
           first; refused, with nothing changed, when the wallet can't pay them. */
        internal static void Charge(UserStore user, uint softPrice, uint hardPrice, uint softIncome)
        {
            uint soft = user.Get(PlayerServices.SoftCurrency, 0u) + softIncome;
            uint hard = user.Get(PlayerServices.HardCurrency, 0u);
            if (soft < softPrice || hard < hardPrice)
            {
                throw new InvalidOperationException("Not enough currency");
            }
            user.Set(PlayerServices.SoftCurrency, soft - softPrice);
            user.Set(PlayerServices.HardCurrency, hard - hardPrice);
        }

        /* The user's shop earnings not yet claimed: RP, GC, rentals, purchases. */
        static uint[] ShopEarnings(UserStore user)
        {
            uint[] earned = user.Get<uint[]>(Earnings, null);
            if (earned == null)
            {
                earned = new uint[4];
                user.Set(Earnings, earned);
            }
            return earned;
        }

        /* What the sender of a community robot earns from a rental (kind 0, RP) or a purchase (kind
           1, GC); a robot nobody sent in earns nothing. */
        static void Earn(object[] robot, int kind, uint amount)
        {
            if ((string)robot[13] != string.Empty)
            {
                uint[] earned = ShopEarnings(PlayerIOServer.User((string)robot[13]));
                earned[kind] += amount;
                earned[kind + 2]++;
            }
        }

        /* Whether a robot's creator (field 1), name (2), description (3) or, for field 0, any of
           them holds the text as the mode asks (0: contains, 1: starts, 2: ends, 3: exact); any
           robot does when there is no text. */
        static bool Matches(object[] robot, string text, int field, int mode)
        {
            if (text.Length == 0)
            {
                return true;
            }
            for (int i = 1; i <= 3; i++)
            {
                string value = (string)robot[new int[] { 0, 2, 1, 3 }[i]];
                bool found = mode == 0 ? value.Contains(text) : mode == 1 ? value.StartsWith(text) : mode == 2 ? value.EndsWith(text) : value == text;
                if ((field == 0 || field == i) && found)
                {
                    return true;
                }
            }
            return false;
        }

        /* The premium time left: days, hours, minutes, seconds. */
        internal static object[] PremiumTimeLeft(UserStore user)
        {
            TimeSpan left = new TimeSpan(Math.Max(user.Get(PremiumUntil, 0L) - DateTime.UtcNow.Ticks, 0L));
            return new object[] { left.Days, left.Hours, left.Minutes, left.Seconds };
        }

        /* A robot uploaded from one of the user's garage slots (the request: slot, name,
           description, icon, build): the upload price of its cost tier (the server keeps no
           ranking, so the first tier's) is taken from the RP, and the slot's robot joins the
           community shop under the user. The state (0: success, 4: the user has MaxSubmissions
           robots there already, 5: not enough RP). */
        internal static int Submit(UserStore user, Message upload)
        {
            uint[] tier = Tier(0u);
            if (Submissions(user) >= MaxSubmissions)
            {
                return 4;
            }
            if (user.Get(PlayerServices.SoftCurrency, 0u) < tier[3])
            {
                return 5;
            }
            Charge(user, tier[3], 0u, 0u);
            uint id = 1u;
            foreach (object[] robot in CommunityRobots)
            {
                id = Math.Max(id, (uint)robot[0] + 1u);
            }
            RobotModels[id] = PlayerServices.Machine(user, upload.GetUInt(0));
            long now = DateTime.UtcNow.Ticks;
            CommunityRobots.Add(new object[] { id, upload.GetString(1), user.UserId, upload.GetString(2), 0u, 0.0, 0.0, 0u, 0, 0u, now, false, true, user.UserId, now, 0u, 0u, 0u });
            return 0;
        }

        /* How many robots the user has in the community shop. */
        internal static uint Submissions(UserStore user)
        {
            return (uint)CommunityRobots.FindAll(robot => (string)robot[13] == user.UserId).Count;
        }

        static byte[] Model(uint robotId)
        {
            byte[] model;
            return RobotModels.TryGetValue(robotId, out model) ? model : new byte[0];
        }

        /* The user's rentals: the count, then for each the robot's record (a blank one with its id
           when the shop no longer lists it), the time it was last rented and its end, and three
           flags left false. */
        internal static object[] RentalRecords(UserStore user)
        {
            Dictionary<uint, long> rentals = user.Table<uint, long>(Rentals);
            List<object> values = new List<object>();
            values.Add(rentals.Count);
            foreach (KeyValuePair<uint, long> rental in rentals)
            {
                object[] robot = CommunityRobots.Find(entry => (uint)entry[0] == rental.Key);
                values.AddRange(robot != null ? robot : BlankRobotRecord(rental.Key));
                values.Add(rental.Value - RentalTime.Ticks);
                values.Add(rental.Value);
                values.Add(false);
                values.Add(false);
                values.Add(false);
            }
            return values.ToArray();
        }

        /* A community robot record with every field but the id empty: id, name, creator,
           description, comment count (the robot's ranking, which picks its cost tier), rating,
           rating weight, visits, robot class, updates (the player level it needs), last update,
           public, disabled, group (the user id of its sender), created, current players, total
           players, favourite votes (added to its buy price). */
        static object[] BlankRobotRecord(uint id = 0u)
        {
            return new object[]
            {
                id, string.Empty, string.Empty, string.Empty, 0u, 0.0, 0.0, 0u, 0, 0u, 0L, false, false, string.Empty, 0L, 0u, 0u, 0u
            };
        }
    }
}
