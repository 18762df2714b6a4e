/*
 * SessionState2's garage robots: the robot ids last loaded for the player (playerRobotIds) and the
 * opponent (opponentRobotIds), whether the player's own robot is the one shown (ownRobotShown), and
 * the robots loaded by id, the player's (eee) and the others' (eed), and by garage slot.
 */
using System.Collections.Generic;

internal static partial class SessionState2
{
    public static uint[] opponentRobotIds;
    public static uint[] playerRobotIds;
    public static bool ownRobotShown;
    public static Dictionary<uint, GarageSlotData> eed = new Dictionary<uint, GarageSlotData>();
    public static Dictionary<uint, GarageSlotData> eee = new Dictionary<uint, GarageSlotData>();
    public static Dictionary<uint, GarageSlotData> GarageSlots = new Dictionary<uint, GarageSlotData>();
}
