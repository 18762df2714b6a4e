/*
 * How long the battle has run since its lobby closed.
 */
using Svelto.IoC;
using Svelto.Ticker;

internal sealed class BattleTimer : ITickable
{
    [Inject]
    internal LobbyStartTimer Lobby { private get; set; }

    public float elapsed { get; private set; }

    public void Tick(float deltaSec)
    {
        if (Lobby.IsClosed())
        {
            elapsed += deltaSec;
        }
    }
}
