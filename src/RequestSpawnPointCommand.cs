/*
 * Sends a spawn point request over the network. It reads the local user's id, looks up that user's
 * targeting data and dispatches the id with its firing flag as a RequestSpawnPoint event.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class RequestSpawnPointCommand : ICommand
{
    [Inject]
    public INetworkEventHandler EventDispatcher { private get; set; }

    [Inject]
    public ICommandFactory CommandFactory { private get; set; }

    [Inject]
    public MachineStore SpawnPointRepository { private get; set; }

    public void Execute()
    {
        string userId = PlayerIOSession.GetInstance().GetUserId();
        WeaponTargetingData targetingData = SpawnPointRepository.GetTargetingData(userId);
        NamedFlagData message = new NamedFlagData(userId, targetingData.isFiring);

        EventDispatcher.Handle(NetworkEvents.NetworkEvent.RequestSpawnPoint, (SerializableData)message);
    }
}
