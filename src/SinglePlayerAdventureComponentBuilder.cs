/*
 * Starts an offline battle once the local robot is ready: the events of the offline game server
 * are bound to the commands that take the local player in, spawn and respawn the machine, apply
 * the confirmed shots and end the battle, and the offline server then takes the player in; then,
 * in the practice battle (the test mode has the robot alone), the AI opponents spawn.
 */
using NetworkEvents;
using Svelto.IoC;

internal sealed class SinglePlayerAdventureComponentBuilder
{
    readonly IContainer _container;

    public SinglePlayerAdventureComponentBuilder(IContainer container)
    {
        _container = container;
    }

    public void Start()
    {
        INetworkEventHandler events = _container.Build<INetworkEventHandler>();
        ICommandFactory commands = _container.Build<ICommandFactory>();
        CommandDispatcher localEvents = new CommandDispatcher();

        events.Dispatch<EnemySpottedEvent>(NetworkEvent.OnConnectedToRoom, commands.Build<ConnectedToRoomCommand>());
        events.Dispatch<EnemySpottedEvent>(NetworkEvent.GameGuidValidated, commands.Build<RequestSpawnPointCommand>());
        events.Dispatch<MachineTransformMessage>(NetworkEvent.FreeSpawnPoint, commands.Build<SpawnMachineCommand>(localEvents));
        events.Dispatch<MachineTransformMessage>(NetworkEvent.FreeRespawnPoint, commands.Build<FreeRespawnPointCommand>());
        events.Dispatch<ByteShortPayload>(NetworkEvent.SetRespawnWaitingTime, commands.Build<RequestForwardCommand>());
        events.Dispatch<SerializableData>(NetworkEvent.BonusesFlushDone, commands.Build<CoordinatorCommand>());
        events.Dispatch<ActionData>(NetworkEvent.DestroyCube, commands.Build<PerformActionCommand>());
        localEvents.Register(NetworkLocalEvent.OnMachineSpawned, commands.Build<MachineSpawnedCommand>());

        (_container.Build<EventDispatcher>() as OfflineEventDispatcher).AcceptLocalPlayer();
        if (AppFlags.GetGameMode() == GameModeType.PraticeMode)
        {
            _container.Build<AIOpponentSpawner>().SpawnOpponents();
        }
    }
}
