/*
 * Asks the server for a pit spawn point. It looks up the local user's weapon targeting data and
 * dispatches a network event carrying the user id and whether that user is firing.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class RequestPitSpawnCommand : ICommand
{
    private INetworkEventHandler _eventHandler;
    private ICommandFactory _commandFactory;
    private MachineStore _machineStore;

    /// <summary>
    /// These properties are set by injection, and their getters are private, so only this command
    /// reads them.
    /// </summary>
    [Inject]
    public INetworkEventHandler EventDispatcher
    {
        private get
        {
            return _eventHandler;
        }
        set
        {
            _eventHandler = value;
        }
    }

    [Inject]
    public ICommandFactory CommandBuilder
    {
        private get
        {
            return _commandFactory;
        }
        set
        {
            _commandFactory = value;
        }
    }

    [Inject]
    public MachineStore PitRepository
    {
        private get
        {
            return _machineStore;
        }
        set
        {
            _machineStore = value;
        }
    }

    public void Execute()
    {
        string userId = PlayerIOSession.GetInstance().GetUserId();
        WeaponTargetingData targetingData = PitRepository.GetWeaponData(userId);
        // Of the targeting data, only the isFiring flag is sent.
        NamedFlagData requestData = new NamedFlagData(userId, targetingData.isFiring);
        EventDispatcher.Handle(NetworkEvents.NetworkEvent.RequestPitSpawnPoint, requestData);
    }
}
