/* Stand-in of the services that load and save one user's own data: settings, level and points,
   wallet, inventory, premium time, machines, and what the user sends in (uploads, ratings,
   reports). A new user starts from zeros and empty tables but for the starter robot in the first
   garage slot and its cube types in the inventory, which counts the spare cubes (those in no
   slot's robot); what a request saves is kept in the user's store, where a later load finds it. */
using System.Collections.Generic;
using PlayerIOClient;

namespace GameServers
{
    internal static class PlayerServices
    {
        internal const string SoftCurrency = "softCurrency";
        internal const string HardCurrency = "hardCurrency";
        internal const string Level = "level";
        internal const string TotalRp = "totalRp";
        const string IronCubes = "ironCubes";
        const string IronCubesCap = "ironCubesCap";
        internal const string Inventory = "inventory";
        internal const string Machines = "machines";
        const string Uploads = "uploads";
        const string Ratings = "ratings";
        const string Reports = "reports";
        internal const string PlayerStats = "playerStats";

        /* The robot a new user is given: each cube's type and its place in the garage's grid. By
           default the plainest robot the garage lets fight: a pilot seat and a laser cannon beside it. */
        public static readonly List<uint[]> StarterRobot = new List<uint[]>
        {
            new uint[] { 2295832801u, 1u, 0u, 1u },
            new uint[] { 2295832803u, 2u, 0u, 1u },
        };

        internal static void Register()
        {
            // chat settings: no tags, the login tag, sound on, music on
            MessageRouter.Add(85249605, call => new object[] { 0, string.Empty, true, true });
            MessageRouter.Add(85248085, call => new object[] { call.User.Get(Level, 0u) });
            MessageRouter.Add(85248517, call => new object[] { call.User.Get(TotalRp, 0u) });
            MessageRouter.Add(85249964, call => new object[] { 0u });               // cpu bonus
            MessageRouter.Add(85249726, call => new object[] { string.Empty });     // moderator rights: none
            MessageRouter.Add(85249903, call => new object[] { call.User.Get(ProgressionServices.BattlesPlayed, 0) == 0 }); // first battle still ahead
            MessageRouter.Add(85247409, call => new object[] { true });             // robot valid
            // player stats: each kept stat as its name, the count and the specs of the robot it was made with
            MessageRouter.Add(85250028, call =>
            {
                List<object> values = new List<object>();
                foreach (KeyValuePair<string, string[]> stat in call.User.Table<string, string[]>(PlayerStats))
                {
                    values.Add(stat.Key);
                    values.Add(stat.Value[0]);
                    values.Add(stat.Value[1]);
                }
                return values.ToArray();
            });
            MessageRouter.Add(85248030, call => ShopServices.RentalRecords(call.User)); // rentals
            MessageRouter.Add(85248061, call => ShopServices.PremiumTimeLeft(call.User)); // premium time left: days, hours, minutes, seconds
            MessageRouter.Add("OpenEasterEgg", call => new object[] { call.User.Get(IronCubes, 0u), call.User.Get(IronCubesCap, 0) });
            // daily bonus: bonus index, then the wallet
            MessageRouter.Add(85249245, call => new object[] { 0u, call.User.Get(SoftCurrency, 0u), call.User.Get(HardCurrency, 0u) });
            MessageRouter.Add("LoadInventory", call => CountTable(call.User.Table<uint, uint>(Inventory)));

            // machines: slot, model, robot class
            MessageRouter.Add(85248850, call =>
            {
                uint slot = call.Request.GetUInt(0);
                return new object[] { slot, Machine(call.User, slot), 0 };
            });
            // save: the model goes to the selected garage slot, where the loads above read it, and
            // the cubes it places leave the spare inventory (those it no longer holds return); the
            // reply is the result (0: saved) and the slot
            MessageRouter.Add("SaveMachine", call =>
            {
                uint slot = call.User.Get(GarageServices.SelectedSlot, 0u);
                Dictionary<uint, uint> inventory = call.User.Table<uint, uint>(Inventory);
                Dictionary<uint, uint> before = CubeCounts(Machine(call.User, slot));
                foreach (KeyValuePair<uint, uint> cube in CubeCounts(call.Request.GetByteArray(0)))
                {
                    uint spare, placed;
                    inventory.TryGetValue(cube.Key, out spare);
                    before.TryGetValue(cube.Key, out placed);
                    before.Remove(cube.Key);
                    inventory[cube.Key] = spare + placed - cube.Value;
                }
                foreach (KeyValuePair<uint, uint> cube in before)
                {
                    inventory[cube.Key] += cube.Value;
                }
                call.User.Table<uint, byte[]>(Machines)[slot] = call.Request.GetByteArray(0);
                return new object[] { 0, slot };
            });
            // the user's own robot, the selected slot's: robot id, whether it is the user's own, model,
            // tier, cube count, armour tier, weapon category, robot class
            MessageRouter.Add(85249744, call =>
            {
                uint slot = call.User.Get(GarageServices.SelectedSlot, 0u);
                return new object[] { slot, true, Machine(call.User, slot), 0u, 0u, 0u, 0u, 0 };
            });
            // the robot for a game type, the selected slot's: game type, easy flag, model, tier, cube
            // count, armour tier, weapon category, robot class
            MessageRouter.Add("GetMachineModel", call => new object[]
            {
                call.Request.GetUInt(0), call.Request.GetBoolean(1), Machine(call.User, call.User.Get(GarageServices.SelectedSlot, 0u)), 0u, 0u, 0u, 0u, 0
            });

            // upload: id, name, description, icon, build; the reply's second value is the state
            // (ShopServices.Submit)
            MessageRouter.Add(85247363, call =>
            {
                call.User.List<Message>(Uploads).Add(call.Request);
                return new object[] { call.Request[0], ShopServices.Submit(call.User, call.Request) };
            });
            MessageRouter.Add(85247386, call =>
            {
                call.User.List<Message>(Ratings).Add(call.Request);
                return new object[] { true };
            });
            MessageRouter.Add(85247301, call =>
            {
                call.User.List<Message>(Reports).Add(call.Request);
                return new object[] { true };
            });
            MessageRouter.Add("ResetDemoAccount", call =>
            {
                call.User.Clear();
                return new object[0];
            });
            // codes: a promo code is accepted with its message when the server knows it (ShopServices
            // .PromoCodes), else refused; the server knows no serial key, so one fails
            MessageRouter.Add(85249402, call =>
            {
                string message;
                bool known = ShopServices.PromoCodes.TryGetValue(call.Request.GetString(0), out message);
                return new object[] { known, known ? message : string.Empty };
            });
            MessageRouter.Add(85249391, call => { throw new System.InvalidOperationException("Unknown serial key"); });
        }

        /* A new user's starter robot, saved in the first garage slot; its cube types are unlocked in the
           inventory, which counts spare cubes only. */
        internal static void GiveStarterRobot(UserStore user)
        {
            MachineModel model = new MachineModel();
            foreach (uint[] cube in StarterRobot)
            {
                CubeInfo info = new CubeInfo();
                info.typeId = cube[0];
                info.gridLocation = new Byte3((byte)cube[1], (byte)cube[2], (byte)cube[3]);
                model.GetCubes().Add(info);
            }
            byte[] machine = model.GetCompresesdRobotData();
            UnlockCubeTypes(user, machine);
            user.Table<uint, byte[]>(Machines)[0u] = machine;
        }

        /* A saved robot's cube types unlocked in the user's inventory, each keeping its count of spare
           cubes (none when newly unlocked). */
        internal static void UnlockCubeTypes(UserStore user, byte[] machine)
        {
            Dictionary<uint, uint> inventory = user.Table<uint, uint>(Inventory);
            foreach (uint cubeType in CubeCounts(machine).Keys)
            {
                uint owned;
                inventory.TryGetValue(cubeType, out owned);
                inventory[cubeType] = owned;
            }
        }

        /* A saved robot's cubes, counted by type. */
        internal static Dictionary<uint, uint> CubeCounts(byte[] machine)
        {
            Dictionary<uint, uint> cubes = new Dictionary<uint, uint>();
            foreach (CubeInfo cube in new MachineModel(machine).GetCubes().GetItems())
            {
                uint count;
                cubes.TryGetValue(cube.typeId, out count);
                cubes[cube.typeId] = count + 1u;
            }
            return cubes;
        }

        /* A table as its count followed by key and value pairs. */
        internal static object[] CountTable(Dictionary<uint, uint> table)
        {
            List<object> values = new List<object>();
            values.Add(table.Count);
            foreach (KeyValuePair<uint, uint> entry in table)
            {
                values.Add(entry.Key);
                values.Add(entry.Value);
            }
            return values.ToArray();
        }

        internal static byte[] Machine(UserStore user, uint slot)
        {
            byte[] model;
            return user.Table<uint, byte[]>(Machines).TryGetValue(slot, out model) ? model : new byte[0];
        }
    }
}
