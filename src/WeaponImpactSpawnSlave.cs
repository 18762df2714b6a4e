/*
 * A local shot that damaged a team base: the damage waits for the game server's answer, and the
 * hit goes out to it.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class WeaponImpactSpawnSlave : ICommand, IInjectableCommand
{
    TimedEffectSource _source;

    [Inject]
    internal INetworkEventHandler Dispatcher { private get; set; }

    [Inject]
    internal TimedEffectScheduler HitResolver { private get; set; }

    public ICommand Inject(object param)
    {
        _source = param as TimedEffectSource;
        return this;
    }

    public void Execute()
    {
        HitResolver.AddPrimaryEffect(_source, TargetType.TeamBase);
        Dispatcher.Handle(NetworkEvents.NetworkEvent.FireWeaponAtBase, _source);
    }
}
