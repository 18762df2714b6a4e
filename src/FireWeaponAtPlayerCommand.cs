/// <summary>
/// Command that takes a TimedEffectSource through Inject. On Execute it first registers the source
/// as a primary effect against a player target, then sends it as a FireWeaponAtPlayer network
/// event.
/// </summary>
internal sealed class FireWeaponAtPlayerCommand : Svelto.Command.ICommand, Svelto.Command.IInjectableCommand
{
    private TimedEffectSource command;

    [Svelto.IoC.Inject]
    public INetworkEventHandler Dispatcher { private get; set; }

    [Svelto.IoC.Inject]
    public TimedEffectScheduler HitResolver { private get; set; }

    public Svelto.Command.ICommand Inject(object param)
    {
        command = param as TimedEffectSource;
        return this;
    }

    public void Execute()
    {
        HitResolver.AddPrimaryEffect(command, TargetType.Player);
        Dispatcher.Handle(NetworkEvents.NetworkEvent.FireWeaponAtPlayer, (SerializableData)command);
    }
}
