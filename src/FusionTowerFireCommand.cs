/*
 * Receives NanoBeamData through Inject. On Execute, it adds a primary fusion-tower effect via
 * Targeter only when the beam has at least one target, then always forwards the data to Dispatcher
 * as a NanoBeamFireAtFusionTower event.
 */
using Svelto.Command;
using Svelto.IoC;

/// <summary>
/// command that processes beam fire network events.
/// </summary>
internal sealed class FusionTowerFireCommand : ICommand , IInjectableCommand
{
    private NanoBeamData beamData;

    public FusionTowerFireCommand()
    {
    }

    [Inject]
    public INetworkEventHandler Dispatcher
    {
        private get; set;
    }

    [Inject]
    public CameraProbe Services
    {
        private get; set;
    }

    [Inject]
    public TimedEffectScheduler Targeter
    {
        private get; set;
    }

    public ICommand Inject(object aInjectionData)
    {
        // Must be NanoBeamData, because Execute reads beamData.targets without a null check.
        beamData = aInjectionData as NanoBeamData;
        return this;
    }

    public void Execute()
    {
        if(beamData.targets.Count > 0)
        {
            Targeter.AddPrimaryEffect(beamData, TargetType.FusionTower);
        }

        Dispatcher.Handle(NetworkEvents.NetworkEvent.NanoBeamFireAtFusionTower, beamData);
    }
}
