/*
 * Forwards the message it was injected with to the network event handler as a HealSelf event.
 * Inject must run before Execute, because Execute passes whatever Inject stored, which is null
 * when the dependency is not a FireWeaponAtTowerMessage.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class CastHealthUpdateDataCommand : ICommand, IInjectableCommand
{
    public CastHealthUpdateDataCommand()
    {
    }

    [Inject]
    public INetworkEventHandler NetworkEventProperty
    {
        private get { return networkEventHandler; }
        set { networkEventHandler = value; }
    }

    public ICommand Inject(object dependency)
    {
        message = dependency as FireWeaponAtTowerMessage;
        return this;
    }

    public void Execute()
    {
        NetworkEventProperty.Handle(NetworkEvents.NetworkEvent.HealSelf, message);
    }

    private FireWeaponAtTowerMessage message;
    private INetworkEventHandler networkEventHandler;
}
