/*
 * The per-frame update of the projectiles in flight. The battle's composition root ticks it;
 * nothing in the code hands it work yet.
 */
using Svelto.Ticker;

internal sealed class ProjectileUpdater : ITickable
{
    public void Tick(float deltaSec)
    {
    }
}
