/*
 * Map ping kinds: move here, going here, danger, or unknown.
 */
namespace Simulation
{
    public enum PingType
    {
        MOVE_HERE,
        GOING_HERE,
        DANGER,
        UNKNOWN
    }
}
