/*
 * One player's line on the battle's scoreboard: who, on which team, with which robot, the
 * statistics so far and how the local player stands with the player as a friend.
 */
using System.Collections.Generic;
using Simulation;

internal sealed class PlayerStatsEntry
{
    public readonly Dictionary<InGameStatId, uint> Stats = new Dictionary<InGameStatId, uint>();
    public string Name;
    public int PlayerId = -1;
    public int TeamSlot;
    public RobotClassIcon Icon;
    public bool IsFlying;
    public bool IsFriend;
    public bool RequestSent;
}
