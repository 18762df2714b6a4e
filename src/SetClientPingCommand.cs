/*
 * Forwards the injected ping data to the event dispatcher as a SetClientPing network event,
 * passing its lbu field alongside the data itself. Inject must receive a PingCommandData before
 * Execute.
 */
using Svelto.Command;
using Svelto.IoC;

#pragma warning disable

#pragma warning restore
internal sealed class SetClientPingCommand : ICommand, IInjectableCommand
{
    PingCommandData _pingData;
    [Inject]
    public EventDispatcher EventBus { private get; set; }
    public SetClientPingCommand()
    {
        
    }

    public ICommand Inject(object data)
    {
        _pingData = data as PingCommandData;
        return this;
    }

    public void Execute()
    {
        EventBus.SendToClient(NetworkEvents.NetworkEvent.SetClientPing, _pingData.lbu, _pingData);
    }
}
