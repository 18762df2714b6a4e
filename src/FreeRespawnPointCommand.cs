/*
 * The game server freed a respawn point for a machine: the machine is placed there again once the
 * local wait, if any, is over.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class FreeRespawnPointCommand : ICommand, IInjectableCommand
{
    MachineTransformMessage _data;

    [Inject]
    internal PickupEngine Spawner { private get; set; }

    [Inject]
    internal RespawnTimer Respawns { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as MachineTransformMessage;
        return this;
    }

    public void Execute()
    {
        MachineTransformMessage point = _data;
        Respawns.WhenReady(point.machineId, () => Spawner.StartSpawn(point));
    }
}
