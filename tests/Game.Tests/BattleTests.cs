/*
 * The battle jobs. The connection to the game server (J30): the client connects to the game
 * server stand-in at the address the game's server settings give, through the engine's network
 * stand-in, and runs the commands bound to the events the server sends, as NetworkBootstrapper
 * binds them. Then the rules the jobs rest on: a lost connection, a teleport in cooldown.
 */
using GameServers;
using NetworkEvents;
using Svelto.IoC;
using Svelto.IoC.Extensions;
using Svelto.IoC.Extensions.Context;
using Svelto.Context;
using UnityEngine;
using Xunit;

public class BattleTests
{
    /* A fresh engine and game server stand-in. */
    static void Start()
    {
        EngineHost.Reset();
        GameServer.Reset();
    }

    static void RunFrames(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineHost.Frame();
        }
    }

    /* The network classes of a multiplayer battle, as MainSimulationMultiplayer and
       NetworkBootstrapper bind and make them, with the scene's network client. */
    static IContainer Multiplayer(out CommandDispatcher connectionEvents, out NetworkConnectionAdapter connection)
    {
        IContainer container = new ContextContainer(new ContextNotifier());
        container.Bind<CommandFactory2>().AsSingle<CommandFactory>();
        container.Bind<INetworkEventHandler>().AsSingle<LobbyRequestHandler>();
        container.BindSelf<IdRegistry>();

        GameObject sceneClient = new GameObject("network client");
        container.Inject(sceneClient.AddComponent<NetworkMachineSyncUnityClient>());

        connectionEvents = new CommandDispatcher();
        connection = new NetworkConnectionAdapter(connectionEvents);
        return container;
    }

    [Fact]
    public void TheClientConnectsToTheGameServerAndAnswersItsEvents()
    {
        Start();
        CommandDispatcher connectionEvents;
        NetworkConnectionAdapter connection;
        IContainer container = Multiplayer(out connectionEvents, out connection);
        INetworkEventHandler events = container.Build<INetworkEventHandler>();
        CommandFactory2 commands = container.Build<CommandFactory2>();
        events.Dispatch<EnemySpottedEvent>(NetworkEvent.GameGuidValidated, commands.Build<RequestTeamBaseModelCommand>());

        ServerEndpointConfig settings = new ServerEndpointConfig();
        connection.Connect(settings.GetHostAddress(), settings.GamePort);
        RunFrames(2);

        Assert.True(GameServer.ClientConnected);
        Assert.Equal(settings.GetHostAddress(), GameServer.Host);
        Assert.Equal(settings.GamePort, GameServer.Port);
        Assert.Equal(NetworkPeerType.Client, Network.peerType);

        GameServer.Send(NetworkEvent.GameGuidValidated, new EnemySpottedEvent(GameServer.PlayerId).Serialize());
        RunFrames(2);

        Assert.Contains(NetworkEvent.RequestTeamBaseModel, GameServer.Received);
    }

    [Fact]
    public void AGameServerThatIsDownRefusesTheConnection()
    {
        Start();
        CommandDispatcher connectionEvents;
        NetworkConnectionAdapter connection;
        Multiplayer(out connectionEvents, out connection);
        GameServer.Accepting = false;

        ServerEndpointConfig settings = new ServerEndpointConfig();
        connection.Connect(settings.GetHostAddress(), settings.GamePort);
        RunFrames(2);

        Assert.False(GameServer.ClientConnected);
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
    }

    /* What the client's connection status handler was told. */
    sealed class ConnectionStatus : IConnectionStatusHandlerClient
    {
        public string failed;
        public int lost;
        public int disconnected;

        public void OnConnectionFailed(string reason)
        {
            failed = reason;
        }

        public void OnConnectionLost()
        {
            lost++;
        }

        public void OnDisconnected()
        {
            disconnected++;
        }
    }

    [Fact]
    public void ALostConnectionIsReportedToTheClient()
    {
        Start();
        CommandDispatcher connectionEvents;
        NetworkConnectionAdapter connection;
        Multiplayer(out connectionEvents, out connection);
        ConnectionStatus status = new ConnectionStatus();
        new GameObject("connection events").AddComponent<NetworkConnectionEventHandlerUnityClient>().connectionStatusHandler = status;

        ServerEndpointConfig settings = new ServerEndpointConfig();
        connection.Connect(settings.GetHostAddress(), settings.GamePort);
        RunFrames(2);
        Assert.True(GameServer.ClientConnected);

        GameServer.DropConnection();
        RunFrames(2);

        Assert.Equal(1, status.lost);
        Assert.Equal(0, status.disconnected);
        Assert.Null(status.failed);
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
    }

    [Fact]
    public void ATeleportInCooldownIsRefused()
    {
        Start();
        ITeleportCooldownController cooldown = new TeleportCooldownController();
        int restarts = 0;
        cooldown.OnCooldownRestart += () => restarts++;

        cooldown.TeleportAttemptStarted();
        Assert.True(cooldown.TeleportIsAllowed());
        cooldown.TeleportAttemptEnded();

        Assert.Equal(1, restarts);
        Assert.True(cooldown.GetCooldownTime() > 0f);
        cooldown.TeleportAttemptStarted();
        Assert.False(cooldown.TeleportIsAllowed());
        cooldown.TeleportAttemptEnded();
        Assert.Equal(1, restarts);
    }
}
