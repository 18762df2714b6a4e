/*
 * One player's line on the Pit leaderboard: the name, the score and the current kill streak.
 */
namespace Simulation.Pit
{
    public struct MachineScore
    {
        public string playerName;
        public uint score;
        public uint killStreak;
    }
}
