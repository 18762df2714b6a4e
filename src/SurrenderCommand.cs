/*
 * The local player asks the team to surrender: the request goes to the game server, which starts
 * the vote, and the local player counts as having voted for it.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class SurrenderCommand : ICommand
{
    readonly int _playerId;

    [Inject]
    internal INetworkEventHandler Network { private get; set; }

    [Inject]
    internal RoundTimer Vote { private get; set; }

    public SurrenderCommand(int playerId)
    {
        _playerId = playerId;
    }

    public void Execute()
    {
        Vote.RequestStop();
        Network.Handle(NetworkEvents.NetworkEvent.SurrenderRequest, new EnemySpottedEvent(_playerId));
    }
}
