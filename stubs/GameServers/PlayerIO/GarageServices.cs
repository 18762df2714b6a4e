/* Stand-in of the services of one user's garage: its owned slots (each kept as its robot's name;
   a user has one slot from the start), which slot is selected, the price of a new slot, buying a
   slot and renaming a slot's robot. The server keeps no ranking or class of its own: those load as
   none; a slot's cubes are counted from its saved robot. Buying takes SlotPrice from the hard
   currency and is refused when the wallet can't pay it. */
using System.Collections.Generic;

namespace GameServers
{
    internal static class GarageServices
    {
        internal const string SlotNames = "garageSlotNames";
        internal const string SelectedSlot = "garageSelectedSlot";
        const string SelectedRental = "garageSelectedRental";
        internal const string RentalSelected = "garageRentalSelected";

        /* The price of a new garage slot, in hard currency. */
        public static uint SlotPrice = 0u;

        internal static void Register()
        {
            // selected slot, selected rental, whether the rental is selected, the slot count, then
            // each slot: name, ranking, robot class (-1: none), slot reward, then the cube types of
            // the slot's saved robot as a count and each type with its cube count
            MessageRouter.Add("LoadGarageData", call =>
            {
                List<string> names = Names(call.User);
                List<object> values = new List<object>();
                values.Add(call.User.Get(SelectedSlot, 0u));
                values.Add(call.User.Get(SelectedRental, 0u));
                values.Add(call.User.Get(RentalSelected, false));
                values.Add(names.Count);
                for (int slot = 0; slot < names.Count; slot++)
                {
                    values.Add(names[slot]);
                    values.Add(0f);
                    values.Add(-1);
                    values.Add(false);
                    values.AddRange(PlayerServices.CountTable(PlayerServices.CubeCounts(PlayerServices.Machine(call.User, (uint)slot))));
                }
                return values.ToArray();
            });
            MessageRouter.Add("SelectGarageSlot", call =>
            {
                call.User.Set(SelectedSlot, call.Request.GetUInt(0));
                call.User.Set(SelectedRental, call.Request.GetUInt(1));
                call.User.Set(RentalSelected, call.Request.GetBoolean(2));
                return new object[] { call.Request.GetUInt(0), call.Request.GetUInt(1), call.Request.GetBoolean(2) };
            });
            MessageRouter.Add("GetGarageSlotPrice", call => new object[] { SlotPrice });
            // the new slot's index and its robot's name
            MessageRouter.Add("BuyGarageSlot", call =>
            {
                ShopServices.Charge(call.User, 0u, SlotPrice, 0u);
                List<string> names = Names(call.User);
                names.Add(string.Empty);
                return new object[] { (uint)(names.Count - 1), string.Empty };
            });
            MessageRouter.Add("SetRobotName", call =>
            {
                List<string> names = Names(call.User);
                names[(int)call.Request.GetUInt(0)] = call.Request.GetString(1);
                return new object[] { call.Request.GetString(1) };
            });
        }

        internal static List<string> Names(UserStore user)
        {
            List<string> names = user.List<string>(SlotNames);
            if (names.Count == 0)
            {
                names.Add(string.Empty);
            }
            return names;
        }
    }
}
