/*
 * Spawns a remote machine from injected save data. Inject keeps the source only if it is a
 * MachineSaveData, and Execute then passes its kind, level, slots, pose, label and owner to
 * SpawnRemoteMachine, so Inject must come first.
 */
using Svelto.Command;

internal sealed class RailGunShotCommand : RemoteMachineSpawner, ICommand, IInjectableCommand
{
    private MachineSaveData railGunShotData;

    public RailGunShotCommand()
    {
    }

    public ICommand Inject(object source)
    {
        railGunShotData = source as MachineSaveData;
        return this;
    }

    public void Execute()
    {
        SpawnRemoteMachine(
            railGunShotData.Kind,
            railGunShotData.Level,
            railGunShotData.Slots,
            railGunShotData.Position,
            railGunShotData.Rotation,
            railGunShotData.Label,
            railGunShotData.OwnerId
            );
    }
}
