/*
 * The player's place in the battle queue as the platoon sees it: gbo tells when the player is
 * queued (true) or no longer (false), and gez takes the player out of the queue. PlatoonStatus is the
 * platoon's resulting status, as PlatoonStatusNotifier reports it.
 */
using System;

internal sealed class BattleQueueState
{
    public Action<bool> gbo;

    public void gez()
    {
        if (gbo != null)
        {
            gbo(false);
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
