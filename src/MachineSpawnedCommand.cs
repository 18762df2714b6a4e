/*
 * The local player's machine was given its spawn point: registers the machine built for the
 * local player under the id the game server gave it, on the local player's team, tells the
 * listeners of spawned machines and those of the local player's id (headlights, healing), and
 * places it at the spawn point.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class MachineSpawnedCommand : RemoteMachineSpawner, ICommand, IInjectableCommand
{
    CommandParameters _parameters;

    [Inject]
    internal MachineStore Machines { private get; set; }

    [Inject]
    internal PickupEngine Spawner { private get; set; }

    [Inject]
    internal MachineSetup LocalPlayerEvents { private get; set; }

    public ICommand Inject(object dependency)
    {
        _parameters = dependency as CommandParameters;
        return this;
    }

    public void Execute()
    {
        int playerId = _parameters.machineId;
        string playerName = _parameters.playerName;

        WeaponTargetingData primary = Machines.GetByName(playerName);
        WeaponTargetingData secondary = Machines.FindSecondaryByName(playerName);

        RegisterRemoteMachine(playerId, GameTime.GetLocalTeam(), primary, secondary, playerName, _parameters.health);
        ReplicationSender.RaiseStatusChanged(new CubeViewInfo(playerId, playerName, GameTime.GetLocalTeam(), true, primary));
        LocalPlayerEvents.ReportProgress(playerId);

        Spawner.StartSpawn(new MachineTransformMessage(_parameters.position, _parameters.rotation, playerId));
    }
}
