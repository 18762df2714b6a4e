/*
 * Sends the game server a ping of the local machine (the time sent and the player), so that its
 * answer tells the client predictor how late the server's states arrive.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class SendInputCommand : ICommand, IInjectableCommand
{
    PingCommandData _ping;

    [Inject]
    internal INetworkEventHandler Network { private get; set; }

    public ICommand Inject(object dependency)
    {
        _ping = dependency as PingCommandData;
        return this;
    }

    public void Execute()
    {
        Network.Handle(NetworkEvents.NetworkEvent.GetClientPings, _ping);
    }
}
