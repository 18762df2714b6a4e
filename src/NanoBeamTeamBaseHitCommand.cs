/*
 * A local nano beam that damaged a team base: the damage waits for the game server's answer, and
 * the beam's hit goes out to it.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class NanoBeamTeamBaseHitCommand : ICommand, IInjectableCommand
{
    NanoBeamData _beamData;

    [Inject]
    internal INetworkEventHandler Dispatcher { private get; set; }

    [Inject]
    internal TimedEffectScheduler Targeter { private get; set; }

    public ICommand Inject(object data)
    {
        _beamData = data as NanoBeamData;
        return this;
    }

    public void Execute()
    {
        if (_beamData.targets.Count > 0)
        {
            Targeter.AddPrimaryEffect(_beamData, TargetType.TeamBase);
        }
        Dispatcher.Handle(NetworkEvents.NetworkEvent.NanoBeamFireAtTeamBase, _beamData);
    }
}
