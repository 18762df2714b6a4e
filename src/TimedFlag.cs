/*
 * Two small data holders: TimedFlag pairs a uint timestamp with an active flag, and EnabledFlag
 * holds one flag that starts true.
 */
using UnityEngine;

class TimedFlag
{
    public uint Timestamp;
    public bool isActive;

    public TimedFlag(uint timestamp, bool active)
    {
        Timestamp = timestamp;
        isActive = active;
    }
}

class EnabledFlag
{
    public bool isEnabled = true;
}
