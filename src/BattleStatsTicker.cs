/*
 * The per-frame update of the battle statistics. The battle's composition root ticks it; nothing in
 * the code hands it work yet.
 */
using Svelto.Ticker;

internal sealed class BattleStatsTicker : ITickable
{
    public void Tick(float deltaSec)
    {
    }
}
