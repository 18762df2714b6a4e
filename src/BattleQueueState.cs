/*
 * The player's place in the battle queue as the platoon sees it: onQueuedChanged tells when the player is
 * queued (true) or no longer (false), and LeaveQueue takes the player out of the queue. PlatoonStatus is the
 * platoon's resulting status, as PlatoonStatusNotifier reports it.
 */
using System;

internal sealed class BattleQueueState
{
    public Action<bool> onQueuedChanged;

    public void LeaveQueue()
    {
        if (onQueuedChanged != null)
        {
            onQueuedChanged(false);
        }
    }
}

internal enum PlatoonStatus
{
    PlatoonOnline,
    PlatoonQueued,
    OfflinePlatoon,
    Max
}
