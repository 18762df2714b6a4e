/*
 * Sends the state of the local player's nano beam to the game server, which passes it on to the
 * other players.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class SendNanoBeamStateCommand : ICommand, IInjectableCommand
{
    NanoBeamStateData _state;

    [Inject]
    internal INetworkEventHandler NetworkSender { private get; set; }

    public ICommand Inject(object data)
    {
        _state = data as NanoBeamStateData;
        return this;
    }

    public void Execute()
    {
        NetworkSender.Handle(NetworkEvents.NetworkEvent.NanoBeamFireState, _state);
    }
}
