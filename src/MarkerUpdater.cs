/*
 * The per-frame update of the markers over the machines. The battle's composition root ticks it;
 * nothing in the code hands it work yet.
 */
using Svelto.Ticker;

internal sealed class MarkerUpdater : ITickable
{
    public void Tick(float deltaSec)
    {
    }
}
