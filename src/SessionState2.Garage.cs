/*
 * SessionState2's garage robots: the robot ids last loaded for the player (eeb) and the opponent
 * (eea), whether the player's own robot is the one shown (eec), and the robots loaded by id, the
 * player's (eee) and the others' (eed), and by garage slot.
 */
using System.Collections.Generic;

internal static partial class SessionState2
{
    public static uint[] eea;
    public static uint[] eeb;
    public static bool eec;
    public static Dictionary<uint, GarageSlotData> eed = new Dictionary<uint, GarageSlotData>();
    public static Dictionary<uint, GarageSlotData> eee = new Dictionary<uint, GarageSlotData>();
    public static Dictionary<uint, GarageSlotData> GarageSlots = new Dictionary<uint, GarageSlotData>();
}
