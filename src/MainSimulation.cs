/*
 * Abstract composition root for the simulation context. Its constructor binds shared types in an
 * IoC container, adds tickables, fills an engines root and builds shared objects, calling an
 * abstract hook after each of these steps so a subclass can add its own bindings, tickables,
 * engines and objects. Init runs before the container exists, while BuildGameObjects is deferred
 * to OnContextInitialized. The container, engines root, ticker, game object factory and context
 * notifier are shared by the base steps and the overrides. The constructor has no exception
 * handling, so a failure in any step propagates out of it.
 */
using System;
using Svelto.Context;
using Svelto.ES.Legacy;
using Svelto.Factories;
using Svelto.IoC;
using Svelto.IoC.Extensions;
using Svelto.IoC.Extensions.Context;
using Svelto.ServiceLayer;
using Svelto.Ticker;
using UnityEngine;


/// <summary>
///   Main simulation entry point. All factories, systems, NWE, IOC binding should happen here
/// </summary>
public abstract class MainSimulation : IEntitySystemContext, ICompositionRoot, IUnityContextHierarchyChangedListener
{
    /// <summary>
    /// Created in BuildContextContainerForContext, so it is still null while the abstract Init
    /// runs. It is later passed to the maintenance dialog and the error window in
    /// OnContextInitialized.
    /// </summary>
    protected IGameObjectFactory _gameObjectFactory;
    /// <summary>
    /// Created alongside the factory, so it is also null during Init. Every tickable in
    /// AddTickablesForContext and FillEngineRoot is added to it, and overrides can add more.
    /// </summary>
    protected ITicker _tickEngine;
    /// <summary>
    /// Holds the GuiScreenController built in FillEngineRoot. It is set only after the tickables
    /// step, so hooks that run earlier see it as null.
    /// </summary>
    internal GuiScreenController simulationBuilder;
    /// <summary>
    /// Built in BuildSharedClassesForContext and kept referenced here.
    /// </summary>
    LobbySessionPresenter _lobbySessionPresenter;
    /// <summary>
    /// Set by the field initializer, so, unlike the other fields, it already exists when Init runs.
    /// The container and derived classes can register listeners with it.
    /// </summary>
    protected IContextNotifer _contextNotifier = new ContextNotifier();
    IContainer _container;
    IEnginesRoot _enginesRoot;

    /// <summary>
    /// Each abstract hook is called from this base constructor, so it runs before the subclass
    /// constructor body and cannot rely on fields that body would set.
    /// </summary>
    public MainSimulation()
    {
        InitBase();
        Init();
        BuildContextContainerForContext();
        AddTickablesForContext();
        FillEngineRoot();
        BuildSharedClassesForContext();
        InitTypes();
    }

    public IContainer container
    {
        get { return _container; }
        private set { _container = value; }
    }

    public IEnginesRoot enginesRoot
    {
        get { return _enginesRoot; }
        private set { _enginesRoot = value; }
    }


    /// <summary>
    /// Subclass hook called right after InitBase and before the container, ticker and game object
    /// factory are created, so it must not use them.
    /// </summary>
    protected abstract void Init();

    /// <summary>
    /// Starts the bootstrapper and then the main-thread caller, before any other setup.
    /// </summary>
    protected void InitBase()
    {
        Bootstrapper.Init();
        MainThreadCaller.Init();
    }

    /// <summary>
    /// Initializes TypeRegistry2 as the very last constructor step, after every base and subclass
    /// object has been built.
    /// </summary>
    void InitTypes()
    {
        TypeRegistry2.Init();
    }

    /// <summary>
    /// Creates the container, factory and ticker, then alternates base and subclass bindings:
    /// shared bindings, SetUpContainerForContext, network bindings, then
    /// SetupNetworkContainerForContext.
    /// </summary>
    void BuildContextContainerForContext()
    {
        container = new ContextContainer(_contextNotifier);
        _gameObjectFactory = new GameObjectFactory(this);
        _tickEngine = new TickerAdapter();

        InjectClassesForContext();
        SetUpContainerForContext();
        BuildNetworkContainerForContext();
        SetupNetworkContainerForContext();
    }

    void InjectClassesForContext()
    {
        container.Bind<IMonoBehaviourFactory>()
            .AsSingle<MonoBehaviourFactory>(new MonoBehaviourFactory(this));

        container.Bind<IGameObjectFactory>()
            .AsSingle<IGameObjectFactory>(_gameObjectFactory);

        // Binds this object as the entity-system context, so built objects can reach its container
        // and engines root.
        container.Bind<IEntitySystemContext>().AsSingle<MainSimulation>(this);
        // Bound as an instance, so any built object that asks for ITicker gets the same ticker
        // that receives the tickables added in this class.
        container.Bind<ITicker>().AsSingle<ITicker>(_tickEngine);
        container.Bind<ICubeCatalog>().AsSingle<CubeCatalog>();
        container.Bind<ChunkStorage>().AsSingle<CubeGrid>();
        container.Bind<ISimulationCubeFactory>().AsSingle<CubeFactory>();
        container.Bind<ICursorMode>().AsSingle<CursorMode>();
        container.Bind<ICommandFactory>().AsSingle<CommandFactory>();
        container.Bind<IDispatchWorldSwitching>().AsSingle<AppFlags>();
        container.Bind<IPlayerLevel>().AsSingle<PlayerLevel>();
        container.Bind<IPlayerLevelData>().AsSingle<PlayerLevelProvider>();
        container.Bind<ITierData>().AsSingle<TierDataProvider>();
        container.Bind<ITeleportCooldownController>().AsSingle<TeleportCooldownController>();
        container.Bind<IMachineTeleportAudio>().AsSingle<MachineTeleportAudioFabric>();
        container.Bind<IFlagSetter>().AsSingle<GamePauseHandler>();
        container.Bind<ITotalRPEarned>().AsSingle<TotalRPEarnedService>();
        container.Bind<IPlayerLevelAdvancementController>().AsSingle<PlayerLevelProgressController>();
        container.Bind<BattleStatsServices>().AsSingle<ServiceRelationRegistry>();
        container.Bind<IMapNavigator>().AsSingle<TypeRegistry>();
        container.Bind<FriendRequestService>().AsSingle<MapHighlighter>();
        container.Bind<IMapModel>().AsSingle<ServiceFactoryProvider>();
        container.Bind<IVolumeSetter>().AsSingle<VolumePresenter>();
        container.Bind<MapModeController>().AsSingle<MapModeComponent>();
        container.Bind<DelayedDestroyComponent>().AsSingle<TargetTrackingData>();
        container.Bind<IStatsModeComponent>().AsSingle<BattleStatsModeComponent>();
        container.Bind<IPlatformData>().AsSingle<PlatformData>();
        container.BindSelf<CubeOperatorComponent>();
        container.BindSelf<CubeCatalog>();
        container.BindSelf<FrameUpdateService>();
        container.BindSelf<BoundsCalculator>();
        container.BindSelf<MachineSetup>();
        container.BindSelf<MachineDestructionEffects>();
        container.BindSelf<CubeDamageDistributor>();
        container.BindSelf<ButtonService>();
        container.BindSelf<HealingDistributor>();
        container.BindSelf<MachineCubeSystem>();
        container.BindSelf<ChunkEventRegistry>();
        container.BindSelf<RigidbodyDebrisSpawner>();
        container.BindSelf<CubeHierarchyBinder>();
        container.BindSelf<ClusterMapService>();
        container.BindSelf<MachineTeleportView>();
        container.BindSelf<LevelSimulation>();
        container.BindSelf<CubeDestroyBonusBatcher>();
        container.BindSelf<DamageBuilder>();
        container.BindSelf<TimedEffectScheduler>();
        container.BindSelf<PremiumTimer>();
        container.Bind<Mothership.IWallet>().AsSingle<Wallet>();
        container.BindSelf<FirstMoveAnalyticsComponent>();
        container.BindSelf<MachineSpawner>();
        container.BindSelf<AppFlags>();
        container.BindSelf<EnabledFlag>();
        container.BindSelf<GuiScreenController>();
        container.BindSelf<CrosshairRegistry>();
        container.BindSelf<ZoomInputComponent>();
        container.BindSelf<DevMessagePresenter>();
        container.BindSelf<AudioEventPlayer>();
        container.BindSelf<KillBonusHandler>();
        container.BindSelf<MachineBuilder>();
        container.BindSelf<ShopStorage>();
        container.BindSelf<ProjectileUpdater>();
        container.BindSelf<WeaponOrderTracker>();
        container.BindSelf<CubePowerTable>();
        container.BindSelf<GameObjectPool>();
        container.BindSelf<VisibleOnScreenManager>();
        container.BindSelf<NetworkConnectionMonitor>();
        container.BindSelf<VolumeSettings>();
        container.BindSelf<AudioSettings>();
        container.BindSelf<ModelRepository>();
        container.BindSelf<ProfanityFilter>();
        container.BindSelf<EventBus>();
        container.BindSelf<MinimapPresenter>();
        container.BindSelf<EnemyRadarNotifier>();
        container.BindSelf<RailGunSoundPlayer>();
        container.BindSelf<AimPointTracker>();
        container.BindSelf<DelayedEventTicker>();
        container.BindSelf<DamageIndicatorPresenter>();
        container.BindSelf<JammerVisibilityController>();
        container.BindSelf<LocalPlayerHealthPresenter>();
        container.BindSelf<MarkerUpdater>();
        container.BindSelf<AerofoilController>();
        container.BindSelf<BattleTimer>();
        container.BindSelf<RespawnTimer>();
        container.BindSelf<MachineStore>();
        container.BindSelf<MachineHealthVisualizer>();
        container.BindSelf<IChargeController>();
        container.BindSelf<HeadLightController>();
        container.BindSelf<EntityRegistry>();
        container.BindSelf<AudioPreferencesStore>();
        container.BindSelf<WeaponFireDispatcher>();
        container.BindSelf<ItemCalculator>();
        container.BindSelf<ShotEffectSpawner>();
        container.BindSelf<TargetProgressTracker>();
        container.BindSelf<LifeEventSource>();
        container.BindSelf<KillFeedPresenter>();
        container.BindSelf<TimedFlagTracker>();
        container.BindSelf<ButtonService2>();
        container.BindSelf<GroundHeight>();
        container.BindSelf<PlayerEngine>();
        container.BindSelf<ComponentEvents>();
        container.BindSelf<AlignmentRectifierPresenter>();
        container.BindSelf<ComponentResolver>();
        container.BindSelf<LobbySessionPresenter>();
        // Registers a ChatController constructed here with the Battle config kind.
        container.Bind<ChatController>().AsSingle<ChatController>(new ChatController(ConfigKind.Battle));
        container.BindSelf<OverclockerLevelRepository>();
        container.BindSelf<OverclockService>();
        container.BindSelf<PlayerPowerTracker>();
        container.BindSelf<RadarSpottingHandler>();
        container.BindSelf<BoolArrayObserver>();
        container.BindSelf<CaptureZoneTracker>();
        container.BindSelf<ResourceWarningHandler>();
        container.BindSelf<NetworkSyncTicker>();
        container.BindSelf<CubeLevelUpBinder>();
        container.BindSelf<CubePhysicsApplier>();
        container.BindSelf<StatsBuilder>();
        container.BindSelf<TransformChangedNotifier>();
        container.BindSelf<QuitGuard>();
        container.BindSelf<EventBusService>();
        container.BindSelf<DeferredRunner>();
        container.BindSelf<HUDPracticeHighScorePresenter>();
        container.BindSelf<HUDPracticeKillsPresenter>();
        container.BindSelf<GameObjectNotifier>();
        container.BindSelf<OverclockerLevelEvents>();
        container.BindSelf<PickupEngine>();
        container.BindSelf<Simulation.MachineSpawnEffect>();
        container.BindSelf<GameStateHolder>();
        container.BindSelf<SessionStatsTracker>();
        container.BindSelf<DecayTimer>();
        container.BindSelf<PingMonitor>();
        container.Bind<FactoryBase>().AsSingle<LevelModelFactory>();
        container.Bind<IHudPresenter>().AsSingle<HudPresenter>();
        container.Bind<ISettingsStore>().AsSingle<SettingsStore>();
    }

    /// <summary>
    /// Runs after SetUpContainerForContext and is followed by SetupNetworkContainerForContext.
    /// </summary>
    void BuildNetworkContainerForContext()
    {
        container.Bind<INetworkCubeFactory>().AsSingle<NetworkCubeFactory>();
        container.BindSelf<KeyedFlagRegistry>();
        container.BindSelf<TargetTransformRegistry>();
        container.BindSelf<HealthService>();
        container.BindSelf<ActionBridge>();
        container.BindSelf<TargetAssignments>();
        container.BindSelf<TargetIndexTable>();
        container.BindSelf<ITargetRegistry>();
        container.BindSelf<TargetObjectProvider>();
        container.BindSelf<BodyLookup>();
        container.BindSelf<TargetRegistry>();
        container.BindSelf<AmmoService>();
        container.BindSelf<WeaponRaycastContainer>();
        container.BindSelf<CameraProbe>();
        container.BindSelf<ReplayBuffers>();
        container.BindSelf<ShotValidator>();
        container.BindSelf<TankPhysicsProbe>();
        container.BindSelf<MachineUpdaterRegistry>();
        container.BindSelf<HitRegistry>();
        container.BindSelf<LobbyStartTimer>();
        container.BindSelf<IdRegistry>();
    }

    /// <summary>
    /// These are the first Build calls in the constructor, so every binding from both the base
    /// class and the subclass must already be in place.
    /// </summary>
    void AddTickablesForContext()
    {
        // ScreenUpdater wraps the GuiScreenController built here; FillEngineRoot builds
        // GuiScreenController again for simulationBuilder.
        _tickEngine.Add(new ScreenUpdater(container.Build<GuiScreenController>()));
        _tickEngine.Add(container.Build<FrameUpdateService>());
        _tickEngine.Add(container.Build<ProjectileUpdater>());
        _tickEngine.Add(container.Build<CubeDestroyBonusBatcher>());
        _tickEngine.Add(container.Build<PremiumTimer>());
        _tickEngine.Add(container.Build<AimPointTracker>());
        _tickEngine.Add(container.Build<DelayedEventTicker>());
        _tickEngine.Add(container.Build<IChargeController>());
        _tickEngine.Add(container.Build<HeadLightController>());
        _tickEngine.Add(container.Build<MarkerUpdater>());
        _tickEngine.Add(container.Build<TimedEffectScheduler>());
        _tickEngine.Add(container.Build<CrosshairRegistry>());
        _tickEngine.Add(container.Build<DecayTimer>());

        var battleTimer = container.Build<BattleTimer>();
        _tickEngine.Add(battleTimer);

        var respawnTimer = container.Build<RespawnTimer>();
        _tickEngine.Add(respawnTimer);

        var lifeEventSource = container.Build<LifeEventSource>();
        _tickEngine.Add(lifeEventSource);

        _tickEngine.Add(container.Build<PingMonitor>());
        _tickEngine.Add(container.Build<NetworkSyncTicker>());

        // Runs after all shared tickables, so subclass tickables are added after them.
        SetupTickablesForContext();
    }

    /// <summary>
    /// Creates the engines root and makes it resolvable from the container. It builds the input,
    /// camera, player, aerofoil, pickup, route and sync parts, adds each as an engine, tickable or
    /// component, then calls SetUpEntitySystemForContext.
    /// </summary>
    void FillEngineRoot()
    {
        EnginesRoot engineRoot = new EnginesRoot();

        enginesRoot = engineRoot;

        // Only objects built after this binding can receive the engines root from the container;
        // those built in AddTickablesForContext were built before it existed.
        container.Bind<IEnginesRoot>().AsSingle<IEnginesRoot>(enginesRoot);
        // Built right after the binding, with the result discarded.
        container.Build<MachineDestructionEffects>();

        PlayerEngine playerEngine;

        InputEngine inputEngine;

        CameraController cameraController;

        ZoomInputComponent characterInputComponent;

        AerofoilController aerofoilController;

        PickupEngine pickupEngine;

        RouteEngine routeEngine;

        ICursorMode cursorMode = container.Build<ICursorMode>();

        // IServiceRequestFactory is not bound anywhere in this class, so SetUpContainerForContext
        // or SetupNetworkContainerForContext has to bind it before this line runs.
        IServiceRequestFactory serviceRequestFactory =
            container.Build<IServiceRequestFactory>();

        simulationBuilder = container.Build<GuiScreenController>();

        // Four plugins: character mapping using the cursor mode, handler, mouse and gamepad.
        inputEngine = new InputEngine(container.Build<EnabledFlag>(), new IInputPlugin[] {
                    new CharacterInputMapper(cursorMode),
                    new InputPluginHandler(),
                    new MouseInputPlugin(),
                    new GamepadPlugin()
                });

        enginesRoot.AddEngine(inputEngine);

        _tickEngine.Add(inputEngine);

        // Created with new and injected, then added both as an engine and as a tickable.
        cameraController = container.Inject(new CameraController());

        enginesRoot.AddEngine(cameraController);

        _tickEngine.Add(cameraController);

        // Added as an engine only, never ticked.
        enginesRoot.AddEngine(new RunOnWorldSwitchingEngine(container.Build<IDispatchWorldSwitching>()));

        enginesRoot.AddComponent(container.Build<FirstMoveAnalyticsComponent>());

        characterInputComponent = container.Build<ZoomInputComponent>();

        enginesRoot.AddComponent(characterInputComponent);

        _tickEngine.Add(characterInputComponent);

        // Registered three ways: as an engine, as a tickable and as a component.
        playerEngine = container.Build<PlayerEngine>();

        enginesRoot.AddEngine(playerEngine);

        _tickEngine.Add(playerEngine);

        enginesRoot.AddComponent(playerEngine);

        // Ticked and registered as a component, but not added as an engine.
        aerofoilController = container.Build<AerofoilController>();

        _tickEngine.Add(aerofoilController);

        enginesRoot.AddComponent(aerofoilController);

        pickupEngine = container.Build<PickupEngine>();

        enginesRoot.AddEngine(pickupEngine);

        _tickEngine.Add(pickupEngine);

        // Constructed directly with the service request factory rather than through the container.
        routeEngine = new RouteEngine(serviceRequestFactory);

        enginesRoot.AddEngine(routeEngine);

        _tickEngine.Add(routeEngine);

        // Injected and added as an engine, but not ticked.
        SyncEngine syncEngine = container.Inject(new SyncEngine());

        enginesRoot.AddEngine(syncEngine);

        // The subclass hook runs only after all base engines and components are registered.
        SetUpEntitySystemForContext();
    }

    /// <summary>
    /// Builds the shared objects so they are created and injected, keeps a reference to the lobby
    /// session presenter, and then calls BuildClassesForContext so subclass objects are built after
    /// them.
    /// </summary>
    void BuildSharedClassesForContext()
    {
        container.Build<KillBonusHandler>();
        container.Build<MachineBuilder>();
        container.Build<MachineHealthVisualizer>();
        container.Build<DamageBuilder>();
        container.Build<ResourceWarningHandler>();
        container.Build<StatsBuilder>();
        container.Build<SessionStatsTracker>();

        _lobbySessionPresenter = container.Build<LobbySessionPresenter>();

        BuildClassesForContext();
    }

    /// <summary>
    ///  Override with a derivation the sets up the container for the exact use case, excluding the getOrAdd of new classes done in BuildClassesForContext
    /// </summary>
    public abstract void SetUpContainerForContext();

    /// <summary>
    /// Called from BuildContextContainerForContext after the network bindings, as the last binding
    /// step.
    /// </summary>
    public abstract void SetupNetworkContainerForContext();

    /// <summary>
    /// Called at the end of AddTickablesForContext, once every shared tickable has been added.
    /// </summary>
    public abstract void SetupTickablesForContext();

    /// <summary>
    /// Called at the end of FillEngineRoot, once the base engines and components are registered.
    /// </summary>
    public abstract void SetUpEntitySystemForContext();

    /// <summary>
    /// Called at the end of BuildSharedClassesForContext; TypeRegistry2 is initialized only after
    /// it returns.
    /// </summary>
    public abstract void BuildClassesForContext();

    /// <summary>
    ///  Override with a derivation the sets up the GetOrAdd for the exact use case
    ///  Do not get from the abstract constructor, as it's dangerous
    /// </summary>
    public abstract void BuildGameObjects();

    /// <summary>
    /// A component is injected and registered through AddComponent; any other MonoBehaviour is only
    /// injected.
    /// </summary>
    public void OnMonobehaviourAdded(MonoBehaviour mb)
    {
        if (mb is IComponent)
        {
            AddComponent(mb as IComponent);
        }
        else
            container.Inject(mb);
    }

    /// <summary>
    /// Calls enginesRoot.RemoveComponent directly, the same step RemoveComponent performs;
    /// non-components get no call.
    /// </summary>
    public void OnMonobehaviourRemoved(MonoBehaviour mb)
    {
        if (mb is IComponent)
        {
            enginesRoot.RemoveComponent(mb as IComponent);
        }
    }

    /// <summary>
    /// Injects before registering, so engines that receive the component find its dependencies
    /// already set.
    /// </summary>
    public void AddComponent(IComponent component)
    {
        container.Inject(component);

        enginesRoot.AddComponent(component);
    }

    public void RemoveComponent(IComponent component)
    {
        enginesRoot.RemoveComponent(component);
    }

    /// <summary>
    /// Collects garbage, notifies the initialization listeners, and initializes the maintenance
    /// dialog and the error window. Only then does it call BuildGameObjects, so subclass game
    /// objects are created after the context is ready.
    /// </summary>
    public void OnContextInitialized()
    {
        GC.Collect();

        _contextNotifier.NotifyFrameworkInitialized();

        // Builds GuiScreenController from the container again instead of reading
        // simulationBuilder.
        MaintenanceDialogController.GetInstance().Initialize(_gameObjectFactory, container.Build<GuiScreenController>());

        ErrorWindow.Init(_gameObjectFactory);

        BuildGameObjects();

        // Assigning false and then true leaves the cursor locked, and the second assignment is
        // always a change of value.
        Screen.lockCursor = false;
        Screen.lockCursor = true;
    }

    /// <summary>
    /// Reaches whatever destruction listeners the subclass or the built objects registered with the
    /// notifier.
    /// </summary>
    public void OnContextDestroyed()
    {
        _contextNotifier.NotifyFrameworkDeinitialized();
    }

    public void OnGameObjectAdded(GameObject gameObject)
    {
    }

    public void OnGameObjectRemoved(GameObject gameObject)
    {
    }
}
