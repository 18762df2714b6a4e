/// <summary>
/// Command that records an injected effect source as a primary effect on the fusion tower and then
/// sends it to the network as the FireWeaponAtTower event; both services arrive by property
/// injection.
/// </summary>
internal sealed class FireWeaponAtTowerCommand : Svelto.Command.ICommand, Svelto.Command.IInjectableCommand
{
    TimedEffectSource message;
    INetworkEventHandler router;
    TimedEffectScheduler synchronization;

    [Svelto.IoC.Inject]
    public INetworkEventHandler EventDispatcher
    {
        set { router = value; }
        private get { return router; }
    }

    [Svelto.IoC.Inject]
    public TimedEffectScheduler TowerTargetService
    {
        set { synchronization = value; }
        private get { return synchronization; }
    }

    public Svelto.Command.ICommand Inject(object data)
    {
        // A payload that is not a TimedEffectSource becomes null; returning this lets Inject and
        // Execute be chained.
        this.message = data as TimedEffectSource;

        return this;
    }

    public void Execute()
    {
        this.TowerTargetService.AddPrimaryEffect(this.message, TargetType.FusionTower);

        // The explicit cast requires the message to also be SerializableData.
        this.EventDispatcher.Handle(NetworkEvents.NetworkEvent.FireWeaponAtTower, (SerializableData)this.message);
    }
}
