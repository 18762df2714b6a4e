/*
 * Announces a machine spawn for the local player. Inject takes the transform message, and Execute
 * refreshes the session flags, looks up the player's targeting data by user id and dispatches
 * OnMachineSpawned with the spawn parameters. The dispatcher comes through the constructor and the
 * other services by injection.
 */
using Svelto.Command;
using Svelto.Factories;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class SpawnMachineCommand : ICommand, IInjectableCommand
{
    ICommandDispatcher dispatcher;
    MachineTransformMessage machineTransform;
    AppFlags session;
    IServiceRequestFactory serviceRequests;
    MachineSpawner playerData;
    IMonoBehaviourFactory monoBehaviours;
    IPlayerLevel levelProvider;
    MachineStore spawnPoints;

    public SpawnMachineCommand(ICommandDispatcher dispatcher)
    {
        this.dispatcher = dispatcher;
    }

    [Inject]
    public AppFlags Session
    {
        private get
        {
            return session;
        }
        set
        {
            session = value;
        }
    }

    [Inject]
    public IServiceRequestFactory ServiceRequests
    {
        private get
        {
            return serviceRequests;
        }
        set
        {
            serviceRequests = value;
        }
    }

    [Inject]
    public MachineSpawner PlayerData
    {
        private get
        {
            return playerData;
        }
        set
        {
            playerData = value;
        }
    }

    [Inject]
    public IMonoBehaviourFactory MonoBehaviours
    {
        private get
        {
            return monoBehaviours;
        }
        set
        {
            monoBehaviours = value;
        }
    }

    [Inject]
    public IPlayerLevel LevelProvider
    {
        private get
        {
            return levelProvider;
        }
        set
        {
            levelProvider = value;
        }
    }

    [Inject]
    public MachineStore SpawnPoints
    {
        private get
        {
            return spawnPoints;
        }
        set
        {
            spawnPoints = value;
        }
    }

    public ICommand Inject(object userData)
    {
        // The as-cast leaves machineTransform null unless userData is a MachineTransformMessage,
        // which Execute needs.
        machineTransform = userData as MachineTransformMessage;
        return this;
    }

    public void Execute()
    {
        MachineFactory();
    }

    void MachineFactory()
    {
        // Session flags are refreshed before the user id and targeting data are read.
        Session.Refresh();

        string userId = PlayerIOSession.GetInstance().GetUserId();

        // The targeting data must have at least one body part, because the first body's center of
        // mass goes into the spawn parameters.
        WeaponTargetingData targetingData = SpawnPoints.GetTargetingData(userId);

        // Machine id, position and rotation come from the message; the user id comes from the
        // current PlayerIO session.
        CommandParameters spawnData = new CommandParameters(
            machineTransform.machineId,
            -1,
            machineTransform.position,
            machineTransform.rotation,
            userId,
            0,
            targetingData.bodyParts[0].body.centerOfMass);

        // The parameters travel as the single element of the dispatch argument array.
        dispatcher.Dispatch<NetworkEvents.NetworkLocalEvent>(NetworkEvents.NetworkLocalEvent.OnMachineSpawned, new object[] { spawnData });
    }
}
