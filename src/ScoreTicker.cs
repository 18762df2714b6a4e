/*
 * The per-frame update of the scores. The battle's composition root ticks it; nothing in the code
 * hands it work yet.
 */
using Svelto.Ticker;

internal sealed class ScoreTicker : ITickable
{
    public void Tick(float deltaSec)
    {
    }
}
