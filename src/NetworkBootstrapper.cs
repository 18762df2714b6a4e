/*
 * Sets up the client's networking when constructed. It creates a local command dispatcher and gets
 * the network event handler and command factory from the container. It then builds the connection
 * adapter, the status listener and two new scene objects, one for connection events and one for
 * sending data. Next it injects existing scene components and registers commands against local and
 * server events. Start then turns on background running and opens the connection to the configured
 * server. The steps must run in constructor order, because each one reads fields that an earlier
 * step assigns.
 */
using System;
internal sealed class NetworkBootstrapper : INetworkInitialisation
{
  private IEntitySystemContext entitySystemContext;
  private Svelto.IoC.IContainer container;
  private INetworkConnectionClient connection;
  private IConnectionStatusHandlerClient connectionStatusHandler;
  /// <summary>
  /// Local dispatcher created in BuildDispatchers. The connection adapter, the status listener,
  /// SpawnMachineCommand and every RegisterLocalEvents entry all share this one instance.
  /// </summary>
  private ICommandDispatcher eventDispatcher;
  private INetworkEventHandler networkEventHandler;
  /// <summary>
  /// Sender component created in CreateConnection after container injection; it is later passed to
  /// InstantiatePlayerInputCommand for the machine-spawned event.
  /// </summary>
  private DataSenderClientUnity dataSender;
  private ICommandFactory commandFactory;
  private Svelto.Factories.IMonoBehaviourFactory monoBehaviourFactory;

  /// <summary>
  /// Does all setup synchronously. BuildDispatchers must come before Initialise, because the
  /// registrations and scene injection read the dispatcher, factory, connection and data sender
  /// that it assigns.
  /// </summary>
  public NetworkBootstrapper(IEntitySystemContext entitySystemContext, Svelto.IoC.IContainer container, Svelto.Factories.IMonoBehaviourFactory monoBehaviourFactory)
  {
    this.entitySystemContext = entitySystemContext;
    this.monoBehaviourFactory = monoBehaviourFactory;
    this.container = container;
    this.BuildDispatchers();
    this.Initialise();
  }

  /// <summary>
  /// Construction has already registered all commands, so events raised once the connection opens
  /// have their commands waiting. Background running is enabled before connecting so the
  /// application keeps running when it loses focus.
  /// </summary>
  public void Start()
  {
    UnityEngine.Application.runInBackground = true;
    this.connection.Connect(GameTime.ServerAddress, GameTime.ServerPort);
  }

  /// <summary>
  /// Finds objects already placed in the scene instead of creating them, so each type looked up
  /// here is expected to exist there. The machine sync client and the time ticker get their
  /// dependencies from the container.
  /// </summary>
  private void InjectSceneComponents()
  {
    this.container.Inject<NetworkMachineSyncUnityClient>(SceneObjectLocator.GetInstance().Find<NetworkMachineSyncUnityClient>());
    this.container.Inject<ServerTimeClientTicker>(SceneObjectLocator.GetInstance().Find<ServerTimeClientTicker>());
    // The ticker is also handed to the MonoBehaviour factory, through a delegate that returns the
    // same scene instance rather than building a new one.
    this.monoBehaviourFactory.Build<ServerTimeClientTicker>(new Func<ServerTimeClientTicker>(() =>
    {
      return SceneObjectLocator.GetInstance().Find<ServerTimeClientTicker>();
    }));
    // Reads this.connection, so this must run after CreateConnection has assigned it.
    SceneObjectLocator.GetInstance().Find<NetworkDisconnectionOnDestroyClient>().networkConnection = this.connection;
  }

  /// <summary>
  /// The dispatcher is created directly, while the event handler and command factory come from the
  /// container. CreateConnection runs last because it passes the new dispatcher to the adapter and
  /// the listener.
  /// </summary>
  private void BuildDispatchers()
  {
    this.eventDispatcher = new CommandDispatcher();
    this.networkEventHandler = this.container.Build<INetworkEventHandler>();
    this.commandFactory = this.container.Build<ICommandFactory>();
    this.CreateConnection();
  }

  /// <summary>
  /// The adapter and the status listener are both given the same dispatcher that
  /// RegisterLocalEvents later fills with connection failure commands.
  /// </summary>
  private void CreateConnection()
  {
    this.connection = new NetworkConnectionAdapter(this.eventDispatcher);
    this.connectionStatusHandler = new ConnectionStatusListener(this.eventDispatcher);
    // A new empty GameObject hosts the Unity-side connection event handler, which is given the
    // status listener built just above.
    UnityEngine.GameObject connectionObject = new UnityEngine.GameObject(StringResolver.ResolveString(85245527));
    connectionObject.AddComponent<NetworkConnectionEventHandlerUnityClient>().connectionStatusHandler = this.connectionStatusHandler;
    UnityEngine.GameObject senderObject = new UnityEngine.GameObject(StringResolver.ResolveString(85245560));
    // The sender component gets its own GameObject and goes through the container so its
    // dependencies are filled. The value returned by Inject is what gets stored.
    this.dataSender = this.container.Inject<DataSenderClientUnity>(senderObject.AddComponent<DataSenderClientUnity>());
  }

  /// <summary>
  /// The input sender is added first, then scene components are injected, then local events and
  /// finally server events are registered.
  /// </summary>
  private void Initialise()
  {
    this.AddInputSender();
    this.InjectSceneComponents();
    this.RegisterLocalEvents();
    this.RegisterNetworkEvents();
  }

  /// <summary>
  /// Adds a new NetworkInputSender to the entity system context; each constructed bootstrapper adds
  /// one.
  /// </summary>
  private void AddInputSender()
  {
    this.entitySystemContext.AddComponent(new NetworkInputSender());
  }

  /// <summary>
  /// Each call passes a server event together with a command freshly built by the factory; the type
  /// argument names the payload type for that event. The game mode from AppFlags selects a
  /// mode-specific set. A mode not listed in the switch gets none of those, and every mode then
  /// receives the common set after the switch.
  /// </summary>
  private void RegisterNetworkEvents()
  {
    switch (AppFlags.GetGameMode())
    {
      // Normal and Ranked share the largest set: team base and fusion tower setup and damage, core
      // spawning, pickup and drop, shields, megabot respawns, surrender voting and the win or loss
      // results.
      case GameModeType.Normal:
      case GameModeType.Ranked:
        // GameGuidValidated gets three commands here: spawn point, team base model and fusion
        // tower model requests. The other branches give it only one command.
        this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.GameGuidValidated, this.commandFactory.Build<RequestSpawnPointCommand>());
        this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.GameGuidValidated, this.commandFactory.Build<RequestTeamBaseModelCommand>());
        this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.GameGuidValidated, this.commandFactory.Build<RequestFusionTowerModelCommand>());
        this.networkEventHandler.Dispatch<MachineSnapshot>(NetworkEvents.NetworkEvent.TeamBase, this.commandFactory.Build<TeamBaseCommand>());
        this.networkEventHandler.Dispatch<CompressedMachineState>(NetworkEvents.NetworkEvent.FusionTower, this.commandFactory.Build<FusionTowerInitCommand>());
        this.networkEventHandler.Dispatch<ActionData>(NetworkEvents.NetworkEvent.DestroyBaseCube, this.commandFactory.Build<AttackCommand>());
        this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.TeamBaseLowHealth, this.commandFactory.Build<TeamBaseLowHealthCommand>());
        this.networkEventHandler.Dispatch<ActionData>(NetworkEvents.NetworkEvent.DestroyTowerCube, this.commandFactory.Build<FusionTowerCommand>());
        this.networkEventHandler.Dispatch<GridPosition>(NetworkEvents.NetworkEvent.FusionTowerRespawn, this.commandFactory.Build<FusionTowerRespawnCommand>());
        this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.RespawnCooldownExpired, this.commandFactory.Build<ConditionalRemoveCommand>());
        this.networkEventHandler.Dispatch<SerializableData>(NetworkEvents.NetworkEvent.PreSpawnCoreNotification, this.commandFactory.Build<PreSpawnCoreCommand>());
        this.networkEventHandler.Dispatch<MachinePositionMessage>(NetworkEvents.NetworkEvent.SpawnCore, this.commandFactory.Build<ClearOwnershipCommand>());
        this.networkEventHandler.Dispatch<SerializableData>(NetworkEvents.NetworkEvent.CoreExpired, this.commandFactory.Build<CoreExpiredCommand>());
        // MegabotExpired and SpawnMegabot each get their own RespawnPlayerCommand instance,
        // because each comes from a separate Build call.
        this.networkEventHandler.Dispatch<PairStateSerializer>(NetworkEvents.NetworkEvent.MegabotExpired, this.commandFactory.Build<RespawnPlayerCommand>());
        this.networkEventHandler.Dispatch<IndexStateSerializer>(NetworkEvents.NetworkEvent.PickupCore, this.commandFactory.Build<PickupCoreCommand>());
        this.networkEventHandler.Dispatch<ItemRequestData>(NetworkEvents.NetworkEvent.DropCore, this.commandFactory.Build<DropCoreCommand>());
        this.networkEventHandler.Dispatch<BoolPairData>(NetworkEvents.NetworkEvent.SetShieldStates, this.commandFactory.Build<SetShieldStatesCommand>());
        this.networkEventHandler.Dispatch<PairStateSerializer>(NetworkEvents.NetworkEvent.SpawnMegabot, this.commandFactory.Build<RespawnPlayerCommand>());
        this.networkEventHandler.Dispatch<MachineTransformMessage>(NetworkEvents.NetworkEvent.FreeRespawnPoint, this.commandFactory.Build<FreeRespawnPointCommand>());
        this.networkEventHandler.Dispatch<ByteShortPayload>(NetworkEvents.NetworkEvent.SetRespawnWaitingTime, this.commandFactory.Build<RequestForwardCommand>());
        // The base-destroyed results are separate events from the plain GameWon and GameLost pair
        // registered two lines below.
        this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.GameWonBaseDestroyed, this.commandFactory.Build<WinGameCommand>());
        this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.GameLostBaseDestroyed, this.commandFactory.Build<LostGameCommand>());
        this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.GameWon, this.commandFactory.Build<ShowResultCommand>());
        this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.GameLost, this.commandFactory.Build<ShowBattleStatsCommand>());
        this.networkEventHandler.Dispatch<BoolListData>(NetworkEvents.NetworkEvent.SurrenderVoteStarted, this.commandFactory.Build<SurrenderVoteStartedCommand>());
        this.networkEventHandler.Dispatch<BoolListData>(NetworkEvents.NetworkEvent.CurrentSurrenderVotes, this.commandFactory.Build<DispatchPayloadCommand>());
        this.networkEventHandler.Dispatch<IntFloatPayload>(NetworkEvents.NetworkEvent.SurrenderDeclined, this.commandFactory.Build<ApplyItemCommand>());
        this.networkEventHandler.Dispatch<FireData>(NetworkEvents.NetworkEvent.SetSurrenderTimes, this.commandFactory.Build<FireCommand>());
        this.networkEventHandler.Dispatch<FlagMessage>(NetworkEvents.NetworkEvent.PlayerThreateningBase, this.commandFactory.Build<ViewToggleCommand>());
        this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.RemoteEnemySpotted, this.commandFactory.Build<RemoteEnemySpottedCommand>());
        this.networkEventHandler.Dispatch<GameTimeData>(NetworkEvents.NetworkEvent.CurrentGameTime, this.commandFactory.Build<CurrentGameTimeCommand>());
        break;
      // Challenge and ClassicMode use a subset of the Normal registrations, but they map GameWon
      // to BattleEndCommand instead of ShowResultCommand.
      case GameModeType.Challenge:
      case GameModeType.ClassicMode:
        this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.GameGuidValidated, this.commandFactory.Build<RequestSpawnPointCommand>());
        this.networkEventHandler.Dispatch<FlagMessage>(NetworkEvents.NetworkEvent.PlayerThreateningBase, this.commandFactory.Build<ViewToggleCommand>());
        this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.RemoteEnemySpotted, this.commandFactory.Build<RemoteEnemySpottedCommand>());
        this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.GameWon, this.commandFactory.Build<BattleEndCommand>());
        this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.GameLost, this.commandFactory.Build<ShowBattleStatsCommand>());
        this.networkEventHandler.Dispatch<GameTimeData>(NetworkEvents.NetworkEvent.CurrentGameTime, this.commandFactory.Build<CurrentGameTimeCommand>());
        break;
      // Pit mode requests its own kind of spawn and maps CurrentGameTime to ClearRobotDataCommand
      // instead of CurrentGameTimeCommand. It also adds its leaderboard, mode state and full heal
      // events.
      case GameModeType.Pit:
        this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.GameGuidValidated, this.commandFactory.Build<RequestPitSpawnCommand>());
        this.networkEventHandler.Dispatch<GameTimeData>(NetworkEvents.NetworkEvent.CurrentGameTime, this.commandFactory.Build<ClearRobotDataCommand>());
        this.networkEventHandler.Dispatch<MachineTransformMessage>(NetworkEvents.NetworkEvent.FreeRespawnPoint, this.commandFactory.Build<FreeRespawnPointCommand>());
        this.networkEventHandler.Dispatch<PitLeaderBoardData>(NetworkEvents.NetworkEvent.PitLeaderBoardUpdate, this.commandFactory.Build<ApplyMachineInputCommand>());
        this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.GameWon, this.commandFactory.Build<PitGameWonCommand>());
        this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.GameLost, this.commandFactory.Build<PitGameLostCommand>());
        this.networkEventHandler.Dispatch<ByteShortPayload>(NetworkEvents.NetworkEvent.SetRespawnWaitingTime, this.commandFactory.Build<RequestForwardCommand>());
        this.networkEventHandler.Dispatch<TwoDictionaryData>(NetworkEvents.NetworkEvent.PitModeState, this.commandFactory.Build<ApplyDamageCommand>());
        this.networkEventHandler.Dispatch<ByteSerializable>(NetworkEvents.NetworkEvent.PostFullHeal, this.commandFactory.Build<PostFullHealCommand>());
        break;
    }
    // From here on, registrations apply to every game mode, including any mode not named in the
    // switch.
    this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.OnConnectedToRoom, this.commandFactory.Build<ConnectedToRoomCommand>());
    this.networkEventHandler.Dispatch<SerializableData>(NetworkEvents.NetworkEvent.BonusesFlushDone, this.commandFactory.Build<CoordinatorCommand>());
    this.networkEventHandler.Dispatch<PlayerRecordData>(NetworkEvents.NetworkEvent.UpdateGameScore, this.commandFactory.Build<AwardExperienceCommand>());
    this.networkEventHandler.Dispatch<ScoreEvent>(NetworkEvents.NetworkEvent.UpdateGameStats, this.commandFactory.Build<AddExperienceCommand>());
    this.networkEventHandler.Dispatch<MachineLayoutMessage>(NetworkEvents.NetworkEvent.InitialiseGameStats, this.commandFactory.Build<RegisterEntitiesCommand>());
    // This is the only server-event command built with the local dispatcher as a constructor
    // argument, the same instance that the local-event registrations use.
    this.networkEventHandler.Dispatch<MachineTransformMessage>(NetworkEvents.NetworkEvent.FreeSpawnPoint, this.commandFactory.Build<SpawnMachineCommand>(new object[]
    {
      this.eventDispatcher
    }));
    this.networkEventHandler.Dispatch<CommandParameters>(NetworkEvents.NetworkEvent.RegisterNewMachine, this.commandFactory.Build<InvokeBaseCommand>());
    this.networkEventHandler.Dispatch<MachineSaveData>(NetworkEvents.NetworkEvent.RegisterExistingMachine, this.commandFactory.Build<RailGunShotCommand>());
    this.networkEventHandler.Dispatch<IntPayload>(NetworkEvents.NetworkEvent.ClientUnregistered, this.commandFactory.Build<PlayerDespawnCommand>());
    this.networkEventHandler.Dispatch<AwardedClockCyclesData>(NetworkEvents.NetworkEvent.AwardedClockCyclesPerPlayerList, this.commandFactory.Build<ApplyBatchCommand>());
    this.networkEventHandler.Dispatch<RemoteInputData>(NetworkEvents.NetworkEvent.OnServerReceivedInputChange, this.commandFactory.Build<ForwardCommand>());
    this.networkEventHandler.Dispatch<ActionData>(NetworkEvents.NetworkEvent.DestroyCube, this.commandFactory.Build<PerformActionCommand>());
    this.networkEventHandler.Dispatch<TransformSnapshot>(NetworkEvents.NetworkEvent.FireWeaponEffect, this.commandFactory.Build<FireWeaponEffectCommand>());
    this.networkEventHandler.Dispatch<TargetPacket>(NetworkEvents.NetworkEvent.FireMiss, this.commandFactory.Build<WeaponFireCommand>());
    this.networkEventHandler.Dispatch<RailGunFireData>(NetworkEvents.NetworkEvent.RailGunState, this.commandFactory.Build<FireRailGunCommand>());
    this.networkEventHandler.Dispatch<NanoBeamStateData>(NetworkEvents.NetworkEvent.NanoBeamFireState, this.commandFactory.Build<NanoBeamFireStateCommand>());
    this.networkEventHandler.Dispatch<EffectSource>(NetworkEvents.NetworkEvent.NanoBeamHits, this.commandFactory.Build<ApplyPlayerTargetsCommand>());
    this.networkEventHandler.Dispatch<EffectSource>(NetworkEvents.NetworkEvent.NanoBeamBaseHits, this.commandFactory.Build<DispatchTeamBaseCommand>());
    this.networkEventHandler.Dispatch<EffectSource>(NetworkEvents.NetworkEvent.NanoBeamTowerHits, this.commandFactory.Build<NanoBeamTowerHitsCommand>());
    this.networkEventHandler.Dispatch<GameTimeData>(NetworkEvents.NetworkEvent.TimeToGameStart, this.commandFactory.Build<ProcessInventoryCommand>());
    this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.EndGame, this.commandFactory.Build<EndGameCommand>());
    // Seven team base events share the MachineRotationMessage payload type, and each one gets a
    // distinct command.
    this.networkEventHandler.Dispatch<MachineRotationMessage>(NetworkEvents.NetworkEvent.TeamBaseState, this.commandFactory.Build<TeamBaseStateCommand>());
    this.networkEventHandler.Dispatch<MachineRotationMessage>(NetworkEvents.NetworkEvent.TeamBaseCaptureStart, this.commandFactory.Build<UpdateItemsCommand>());
    this.networkEventHandler.Dispatch<MachineRotationMessage>(NetworkEvents.NetworkEvent.TeamBaseCaptureReset, this.commandFactory.Build<DataCommand>());
    this.networkEventHandler.Dispatch<MachineRotationMessage>(NetworkEvents.NetworkEvent.TeamBaseCaptureStop, this.commandFactory.Build<ItemActionCommand>());
    this.networkEventHandler.Dispatch<MachineRotationMessage>(NetworkEvents.NetworkEvent.TeamBaseSectionComplete, this.commandFactory.Build<TeamBaseSectionCompleteCommand>());
    this.networkEventHandler.Dispatch<MachineRotationMessage>(NetworkEvents.NetworkEvent.TeamBaseFinalSectionComplete, this.commandFactory.Build<TeamBaseFinalSectionCompleteCommand>());
    this.networkEventHandler.Dispatch<MachineRotationMessage>(NetworkEvents.NetworkEvent.TeamBaseInitialise, this.commandFactory.Build<TeamBaseInitialiseCommand>());
    this.networkEventHandler.Dispatch<PingCommandData>(NetworkEvents.NetworkEvent.GetClientPings, this.commandFactory.Build<GetClientPingsCommand>());
    this.networkEventHandler.Dispatch<PingCommandData>(NetworkEvents.NetworkEvent.SetClientPing, this.commandFactory.Build<PingUpdateCommand>());
    this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.OnClientExitWorld, this.commandFactory.Build<ClientExitWorldCommand>());
    // This command receives an IGameObjectFactory from the container as a constructor argument, as
    // the connection dialog commands in RegisterLocalEvents do.
    this.networkEventHandler.Dispatch<EquipmentSerializable>(NetworkEvents.NetworkEvent.WarnPlayer, this.commandFactory.Build<CheckServerRequestErrorAnswerCommand>(new object[]
    {
      this.container.Build<Svelto.Factories.IGameObjectFactory>()
    }));
    this.networkEventHandler.Dispatch<EnemySpottedEvent>(NetworkEvents.NetworkEvent.AlignmentRectifierStarted, this.commandFactory.Build<ApplyDataCommand>());
    this.networkEventHandler.Dispatch<CommandData>(NetworkEvents.NetworkEvent.AwardedClockCyclesConfirmed, this.commandFactory.Build<DispatchCommand>());
    this.networkEventHandler.Dispatch<StatusMessage>(NetworkEvents.NetworkEvent.ConfirmFirstRadarDetection, this.commandFactory.Build<FirstRadarDetectionCommand>());
    this.networkEventHandler.Dispatch<StatusMessage>(NetworkEvents.NetworkEvent.ConfirmFirstSpotting, this.commandFactory.Build<SendBuildRequestCommand>());
    this.networkEventHandler.Dispatch<PingMessage>(NetworkEvents.NetworkEvent.MapPingEvent, this.commandFactory.Build<ProcessActionCommand>());
    this.networkEventHandler.Dispatch<FireWeaponAtTowerMessage>(NetworkEvents.NetworkEvent.HealSelfResponse, this.commandFactory.Build<HealSelfResponseCommand>());
    this.networkEventHandler.Dispatch<UintPacket>(NetworkEvents.NetworkEvent.DestroyHealCubesPointsAwarded, this.commandFactory.Build<HealCubesPointsAwardedCommand>());
    this.networkEventHandler.Dispatch<IntPairData>(NetworkEvents.NetworkEvent.ConfirmedKill, this.commandFactory.Build<ConfirmedKillCommand>());
  }

  /// <summary>
  /// These go on the local dispatcher, not the network event handler. OnMachineSpawned gets three
  /// commands, and the third needs the data sender from CreateConnection.
  /// </summary>
  private void RegisterLocalEvents()
  {
    this.eventDispatcher.Register<NetworkEvents.NetworkLocalEvent>(NetworkEvents.NetworkLocalEvent.OnMachineSpawned, this.commandFactory.Build<RegisterMachineCommand>());
    this.eventDispatcher.Register<NetworkEvents.NetworkLocalEvent>(NetworkEvents.NetworkLocalEvent.OnMachineSpawned, this.commandFactory.Build<MachineSpawnedCommand>());
    this.eventDispatcher.Register<NetworkEvents.NetworkLocalEvent>(NetworkEvents.NetworkLocalEvent.OnMachineSpawned, this.commandFactory.Build<InstantiatePlayerInputCommand>(new object[]
    {
      this.dataSender
    }));
    // Connection lost and disconnected from server both show the disconnection dialog, while
    // failing to connect runs ConnectionErrorCommand. Each of these commands gets an
    // IGameObjectFactory from its own container Build call.
    this.eventDispatcher.Register<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnConnectionLost, this.commandFactory.Build<ShowDisconnectionDialog>(new object[]
    {
      this.container.Build<Svelto.Factories.IGameObjectFactory>()
    }));
    this.eventDispatcher.Register<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnFailedToConnectToServer, this.commandFactory.Build<ConnectionErrorCommand>(new object[]
    {
      this.container.Build<Svelto.Factories.IGameObjectFactory>()
    }));
    this.eventDispatcher.Register<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnDisconnectedFromServer, this.commandFactory.Build<ShowDisconnectionDialog>(new object[]
    {
      this.container.Build<Svelto.Factories.IGameObjectFactory>()
    }));
    // Each of the three failure events also gets its own SetupCommand instance, registered after
    // the dialog command for that event.
    this.eventDispatcher.Register<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnConnectionLost, this.commandFactory.Build<SetupCommand>());
    this.eventDispatcher.Register<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnFailedToConnectToServer, this.commandFactory.Build<SetupCommand>());
    this.eventDispatcher.Register<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnDisconnectedFromServer, this.commandFactory.Build<SetupCommand>());
  }
}
