/*
 * The battle jobs, each through its battle scene as AppFlags loads it once the mothership has put
 * the player's saved robot in the match: the test mode and the practice battle spawn
 * the robot built from its saved cubes without a game server; the multiplayer battle
 * connects to the game server stand-in at the address the game's server settings give and, once
 * the server ends it, shows the scoreboard and goes back to the mothership. The
 * connection's classes are also driven as NetworkBootstrapper binds them: the client runs the
 * commands bound to the events the server sends. Then the rules the jobs rest on: a server that is
 * down, a lost connection, a teleport in cooldown, a respawn before its time, a surrender vote
 * that fails, healing capped at full health.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GameServers;
using NetworkEvents;
using Svelto.IoC;
using Svelto.IoC.Extensions;
using Svelto.IoC.Extensions.Context;
using Svelto.Context;
using UnityEngine;
using Xunit;

public class BattleTests : IDisposable
{
    /* A battle leaves behind, for the tests that run after it, no PlayerIO reply on its way (the
       session would wait for its room forever), no scene, coroutine, connection to the game server
       or to the web-services server (whose pump the engine's reset stops), and no world switch
       (AppFlags would still tell the next mothership that it comes back from a battle). */
    public void Dispose()
    {
        LeaveBattle();
    }

    internal static void LeaveBattle()
    {
        PlayerIOClient.CallbackQueue.Post(() => { });
        EngineHost.RunFrames(5);
        EngineHost.Reset();
        GameServer.Reset();
        FieldInfo webServices = typeof(GameServerConnection).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);
        if (webServices.GetValue(null) != null)
        {
            ((GameServerConnection)webServices.GetValue(null)).GetConnection().ShutdownClient();
            webServices.SetValue(null, null);
        }
        foreach (FieldInfo field in typeof(AppFlags).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        {
            field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
        }
    }

    /* A fresh engine and game server stand-in. */
    static void Start()
    {
        EngineHost.Reset();
        GameServer.Reset();
    }

    /* The player logged in, and the robot just saved in the garage's slot (a pilot seat and a
       cube behind it, its cubes owned) put in the match as the mothership does before a battle. */
    internal static void StartWithRobot()
    {
        StartWithRobot(WeaponCategory.NotAWeapon, CubeTypeID.StandardCubeID);
    }

    /* As above, with the given cubes in a row behind the pilot seat and the given weapon
       category. */
    internal static void StartWithRobot(WeaponCategory weapon, params uint[] behindPilot)
    {
        MachineModel model = new MachineModel();
        model.GetCubes().Add(Cube(2295832801u, 1));
        for (int i = 0; i < behindPilot.Length; i++)
        {
            model.GetCubes().Add(Cube(behindPilot[i], (byte)(2 + i)));
        }
        StartWithRobot(weapon, model);
    }

    /* As above, with the given robot. */
    internal static void StartWithRobot(WeaponCategory weapon, MachineModel model)
    {
        UserStore user = ProgressionTests.Start();
        GameServer.Reset();
        Dictionary<uint, uint> owned = user.Table<uint, uint>(PlayerServices.Inventory);
        foreach (CubeInfo cube in model.GetCubes().GetItems())
        {
            owned[cube.typeId] = owned.GetValueOrDefault(cube.typeId) + 1u;
        }
        RobotSaveData robot = new RobotSaveData("Rover", "0", 1u, 0f, weapon);
        robot.ImageData = model.GetCompresesdRobotData();
        robot.ModelData = robot.ImageData;
        user.Table<uint, byte[]>(PlayerServices.Machines)[0u] = robot.ImageData;
        GameTime.GeneratePilotState(robot);
    }

    internal static CubeInfo Cube(uint type, byte z)
    {
        CubeInfo cube = new CubeInfo();
        cube.typeId = type;
        cube.gridLocation = new Byte3(1, 0, z);
        return cube;
    }

    /* Leaves for the battle of the match as AppFlags does, and runs frames until its scene is up;
       the composition root's container. */
    internal static IContainer LoadBattle<TRoot>(GameModeType mode, string name) where TRoot : MainSimulation, new()
    {
        SceneTable.Register();
        TaskRunner.Instance.Run(new AppFlags().SwitchToMatch(new MatchInfo(name, false, mode, 0u, new GameRules())), false);
        ProgressionTests.RunUntil(() => EngineHost.LoadedScene == name);
        EngineHost.Frame();
        UnityContext<TRoot> context = UnityEngine.Object.FindObjectOfType<UnityContext<TRoot>>();
        Assert.NotNull(context);
        object root = typeof(UnityContext<TRoot>).GetField("compositionRoot", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(context);
        return ((MainSimulation)root).container;
    }

    /* The multiplayer battle of a game mode, joined on the game server, with the local robot in
       play: the container of its composition root, and the robot's machine. */
    internal static IContainer JoinBattle(GameModeType mode, out int machine)
    {
        IContainer container = LoadBattle<MainSimulationMultiplayer>(mode, mode.ToString());
        ProgressionTests.RunUntil(() => GameServer.ClientConnected);
        ITargetRegistry inPlay = container.Build<ITargetRegistry>();
        ProgressionTests.RunUntil(() => inPlay.IsAlive(TargetType.Player, GameServer.PlayerId));
        EngineHost.RunFrames(5);
        machine = container.Build<TargetIndexTable>().GetExtra(TargetType.Player, GameServer.PlayerId);
        return container;
    }

    /* A view of the battle scene, shown or not. */
    internal static T View<T>() where T : Component
    {
        return GameObject.Find("SimulationContext").GetComponentInChildren<T>(true);
    }

    /* The local player's machine once it is in play and placed (on the physics tick after): its
       body. */
    static Rigidbody SpawnedMachine(IContainer container, int playerId)
    {
        ITargetRegistry inPlay = container.Build<ITargetRegistry>();
        ProgressionTests.RunUntil(() => inPlay.IsAlive(TargetType.Player, playerId));
        EngineHost.RunFrames(5);
        int machine = container.Build<TargetIndexTable>().GetExtra(TargetType.Player, playerId);
        return container.Build<BodyLookup>().GetRigidbody(TargetType.Player, machine);
    }

    [Fact]
    public void TheTestModeSpawnsTheSavedRobotAtASpawnPoint()
    {
        StartWithRobot();
        IContainer container = LoadBattle<MainSimulationTestMode>(GameModeType.TestMode, SceneTable.TestModeScene);

        Rigidbody body = SpawnedMachine(container, 0);

        Assert.Equal(2, container.Build<MachineStore>().GetByName(PlayerIOSession.GetInstance().GetUserId()).candidateTargets.Count);
        Assert.NotNull(body);
        Vector3 spawn = GameObject.Find("SpawnPoint0_1").transform.position;
        Assert.True(Vector3.Distance(new Vector3(body.position.x, 0f, body.position.z), spawn) < 5f, body.position + " " + spawn);
        Assert.True(body.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ThePracticeBattleSpawnsTheRobotAndShowsItOnTheMinimap()
    {
        StartWithRobot();
        IContainer container = LoadBattle<MainSimulationSinglePlayerAI>(GameModeType.PraticeMode, SceneTable.PracticeScene);

        Rigidbody body = SpawnedMachine(container, 0);
        EngineHost.Frame();

        Assert.NotNull(body);
        MinimapView minimap = View<MinimapView>();
        Assert.True(minimap.playerArrow.gameObject.activeSelf);
        Assert.Equal("0", View<HUDPracticeKillsUpdater>().killsValueLabel.text);
    }

    [Fact]
    public void TheMultiplayerBattleConnectsToTheGameServerAtTheSetAddress()
    {
        StartWithRobot();
        IContainer container = LoadBattle<MainSimulationMultiplayer>(GameModeType.Normal, GameModeType.Normal.ToString());

        ProgressionTests.RunUntil(() => GameServer.ClientConnected);

        ServerEndpointConfig settings = new ServerEndpointConfig();
        Assert.Equal(settings.GetHostAddress(), GameServer.Host);
        Assert.Equal(settings.GamePort, GameServer.Port);
        Assert.Equal(NetworkPeerType.Client, Network.peerType);
        Rigidbody body = SpawnedMachine(container, GameServer.PlayerId);
        Assert.NotNull(body);
        Assert.Contains(NetworkEvent.RegisterNewMachine, GameServer.Received);
    }

    /* The game server ends the battle with the player's team the winner: the result is kept, the
       victory plays, the scoreboard shows, and its OK button takes the player back to the
       mothership once the server has been asked to flush the battle's bonuses. */
    [Fact]
    public void AWonBattleShowsTheScoreboardAndItsOkButtonLeadsBackToTheMothership()
    {
        StartWithRobot();
        IContainer container = LoadBattle<MainSimulationMultiplayer>(GameModeType.Normal, GameModeType.Normal.ToString());
        ProgressionTests.RunUntil(() => GameServer.ClientConnected);
        SpawnedMachine(container, GameServer.PlayerId);
        BattleStatsPlayerLayout scoreboard = View<BattleStatsPlayerLayout>();

        GameServer.EndBattle(true);
        ProgressionTests.RunUntil(() => scoreboard.okButton.activeInHierarchy);

        Assert.Equal(Simulation.GameStateResult.Won.ToString(), container.Build<GameStateHolder>().GetResultName());
        UICamera.Notify(scoreboard.okButton, "OnClick", null);
        ProgressionTests.RunUntil(() => EngineHost.LoadedScene == LoadingSequence.LevelSceneName);
        Assert.Contains(NetworkEvent.BonusFlushRequest, GameServer.Received);
    }

    /* The player asks for a surrender from the pause menu; the game server opens the vote with the
       player's vote for it, then declines it: the vote closes and the battle goes on. */
    [Fact]
    public void ASurrenderVoteThatFailsClosesAndTheBattleGoesOn()
    {
        StartWithRobot();
        IContainer container = LoadBattle<MainSimulationMultiplayer>(GameModeType.Normal, GameModeType.Normal.ToString());
        ProgressionTests.RunUntil(() => GameServer.ClientConnected);
        SpawnedMachine(container, GameServer.PlayerId);
        SurrenderVoteView vote = View<SurrenderVoteView>();

        View<PauseMenuWidgetSimulation>().Listen(ButtonType.Surrender);
        EngineHost.RunFrames(5);

        Assert.Contains(NetworkEvent.SurrenderRequest, GameServer.Received);
        Assert.True(vote.isShown);
        Assert.Equal(1, vote.votesFor);

        GameServer.DeclineSurrender(0f);
        ProgressionTests.RunUntil(() => !vote.isShown);
        Assert.Equal(GameModeType.Normal.ToString(), EngineHost.LoadedScene);
    }

    /* The network classes of a multiplayer battle, as MainSimulationMultiplayer and
       NetworkBootstrapper bind and make them, with the scene's network client. */
    static IContainer Multiplayer(out CommandDispatcher connectionEvents, out NetworkConnectionAdapter connection)
    {
        IContainer container = new ContextContainer(new ContextNotifier());
        container.Bind<ICommandFactory>().AsSingle<CommandFactory>();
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
        ICommandFactory commands = container.Build<ICommandFactory>();
        events.Dispatch<EnemySpottedEvent>(NetworkEvent.GameGuidValidated, commands.Build<RequestTeamBaseModelCommand>());

        ServerEndpointConfig settings = new ServerEndpointConfig();
        connection.Connect(settings.GetHostAddress(), settings.GamePort);
        EngineHost.RunFrames(2);

        Assert.True(GameServer.ClientConnected);
        Assert.Equal(settings.GetHostAddress(), GameServer.Host);
        Assert.Equal(settings.GamePort, GameServer.Port);
        Assert.Equal(NetworkPeerType.Client, Network.peerType);

        GameServer.Send(NetworkEvent.GameGuidValidated, new EnemySpottedEvent(GameServer.PlayerId).Serialize());
        EngineHost.RunFrames(2);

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
        EngineHost.RunFrames(2);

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
        EngineHost.RunFrames(2);
        Assert.True(GameServer.ClientConnected);

        GameServer.DropConnection();
        EngineHost.RunFrames(2);

        Assert.Equal(1, status.lost);
        Assert.Equal(0, status.disconnected);
        Assert.Null(status.failed);
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
    }

    /* The pause menu's teleport takes the robot out of play and the offline game server
       places it at the next spawn point; a second teleport before the cooldown is over leaves it
       where it is. */
    [Fact]
    public void ATeleportFromThePauseMenuMovesTheRobotAndAnotherInItsCooldownIsRefused()
    {
        StartWithRobot();
        IContainer container = LoadBattle<MainSimulationTestMode>(GameModeType.TestMode, SceneTable.TestModeScene);
        Rigidbody body = SpawnedMachine(container, 0);
        ITargetRegistry inPlay = container.Build<ITargetRegistry>();
        PauseMenuWidgetSimulation pauseMenu = View<PauseMenuWidgetSimulation>();
        Vector3 nextPoint = GameObject.Find("SpawnPoint0_0").transform.position;

        GuiScreenController screens = container.Build<GuiScreenController>();
        screens.OnKeyPressed(true);
        Assert.Equal(GuiScreens.PauseMenu, screens.GetCurrentScreen());
        pauseMenu.Listen(ButtonType.Teleport);
        Assert.False(inPlay.IsAlive(TargetType.Player, 0));
        ProgressionTests.RunUntil(() => inPlay.IsAlive(TargetType.Player, 0));
        EngineHost.RunFrames(5);
        Assert.True(Vector3.Distance(new Vector3(body.position.x, 0f, body.position.z), nextPoint) < 5f);

        EngineHost.RunFrames(200);
        Assert.True(container.Build<ITeleportCooldownController>().GetCooldownTime() > 0f);
        screens.OnKeyPressed(true);
        pauseMenu.Listen(ButtonType.Teleport);
        Assert.True(inPlay.IsAlive(TargetType.Player, 0));
    }

    /* The offline game server tells the local player to wait two seconds before respawning, then
       frees a respawn point at once: the machine is placed there only once the wait is over. */
    [Fact]
    public void ARespawnBeforeItsTimeIsHeldBackUntilTheWaitIsOver()
    {
        StartWithRobot();
        IContainer container = LoadBattle<MainSimulationTestMode>(GameModeType.TestMode, SceneTable.TestModeScene);
        Rigidbody body = SpawnedMachine(container, 0);
        EventDispatcher server = container.Build<EventDispatcher>();
        RespawnTimer timer = container.Build<RespawnTimer>();
        Vector3 respawnPoint = new Vector3(100f, 0f, 100f);

        server.SendToClient(NetworkEvent.SetRespawnWaitingTime, 0, new ByteShortPayload(0, 2));
        server.SendToClient(NetworkEvent.FreeRespawnPoint, 0, new MachineTransformMessage(respawnPoint, Quaternion.identity, 0));
        EngineHost.RunFrames(30);

        Assert.True(timer.IsWaiting());
        Assert.True(Vector3.Distance(body.position, respawnPoint) > 50f);

        ProgressionTests.RunUntil(() => !timer.IsWaiting());
        EngineHost.RunFrames(10);
        Assert.True(Vector3.Distance(new Vector3(body.position.x, 0f, body.position.z), respawnPoint) < 5f);
    }

    /* A heal of a damaged cube of the spawned robot brings it up to its full health and no
       further; a cube at full health takes no heal. */
    [Fact]
    public void HealingIsCappedAtFullHealth()
    {
        StartWithRobot();
        IContainer container = LoadBattle<MainSimulationTestMode>(GameModeType.TestMode, SceneTable.TestModeScene);
        SpawnedMachine(container, 0);
        HealingDistributor healing = container.Build<HealingDistributor>();
        CubeData cube = container.Build<MachineStore>().GetByName(PlayerIOSession.GetInstance().GetUserId()).candidateTargets[0];
        cube.HPremaining = cube.HPCur - 30;

        Assert.NotNull(healing.HealPlayer(0, cube, 100, false, 0));
        Assert.Equal(cube.HPCur, cube.HPremaining);
        Assert.Equal(30, cube.Dmg_lastHitDone);

        Assert.Null(healing.HealPlayer(0, cube, 100, false, 0));
        Assert.Equal(cube.HPCur, cube.HPremaining);
    }
}
