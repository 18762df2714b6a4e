/*
 * The player's place in the battle queue as the platoon sees it: gbo tells when the player is
 * queued (true) or no longer (false), and gez takes the player out of the queue. lg is the
 * platoon's resulting status, as PlatoonStatusNotifier reports it.
 */
using System;

internal sealed class kd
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

internal enum lg
{
    PlatoonOnline,
    PlatoonQueued,
    OfflinePlatoon,
    Max
}
