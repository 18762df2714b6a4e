/*
 * The per-frame update of the network sync. The battle's composition root ticks it; nothing in the
 * code hands it work yet.
 */
using Svelto.Ticker;

internal sealed class NetworkSyncTicker : ITickable
{
    public void Tick(float deltaSec)
    {
    }
}
