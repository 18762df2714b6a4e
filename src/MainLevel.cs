/*
 * Composition root for this level context. The constructor initializes global services and
 * registers the level's types in an IoC container. It then builds engines, screens and tickables
 * from that container and wires them into an engines root and a ticker. Construction runs
 * InitBase, BuildContainerForContext and FillEngineRoot in that order: the logging flag read first
 * decides which bindings and builds happen, and nothing can be built before it is bound. One
 * context notifier is shared by the container and by the lobby and scene listeners, so framework
 * initialization and destruction reach all of them. After construction, Unity context callbacks
 * send each added MonoBehaviour into the container or the engines root, and OnContextInitialized
 * hands control to AppFlags.
 */
using System;
using Mothership;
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
///     Main Level entry point. All factories, systems, NWE, IOC binding should happen here
/// </summary>
public sealed class MainLevel : IEntitySystemContext, ICompositionRoot, IUnityContextHierarchyChangedListener
{
    /// <summary>
    /// Created in BuildContainerForContext with this context. The same object is bound in the
    /// container and is passed to the launcher proximity engine, the maintenance dialog and the
    /// error window.
    /// </summary>
    IGameObjectFactory _gameObjectFactory;
    /// <summary>
    /// Ticker created in BuildContainerForContext. The same instance is bound in the container and
    /// receives every tickable added in FillEngineRoot.
    /// </summary>
    ITicker _tickEngine;
    /// <summary>
    /// Set once in InitBase and never re-read. When true, CrazyLoggingController is both bound and
    /// built; when false, it is neither.
    /// </summary>
    bool _useCrazyLogger = false;
    /// <summary>
    /// Holds the lobby state that FillContainers creates with new and then injects. It is a
    /// separate object from any instance the container's own LobbyState binding would build, and it
    /// is registered only for framework destruction notices.
    /// </summary>
    LobbyState _lobbyState;
    /// <summary>
    /// Created and injected in FillContainers, and registered for both framework initialization and
    /// destruction notices.
    /// </summary>
    SceneTracker _sceneTracker;
    /// <summary>
    /// Created and injected in FillContainers; this field is the only reference this class keeps to
    /// it.
    /// </summary>
    LevelLoader _levelLoader;
    /// <summary>
    /// Created by the field initializer, so it exists before the constructor body runs. The
    /// container receives it, and OnContextInitialized and OnContextDestroyed use it to broadcast
    /// framework initialization and destruction.
    /// </summary>
    IContextNotifer _contextNotifier = new ContextNotifier();
    IContainer _container;
    /// <summary>
    /// Assigned through the property in FillEngineRoot and null until then, so AddComponent and
    /// RemoveComponent depend on construction having reached that point.
    /// </summary>
    IEnginesRoot _enginesRoot;


    /// <summary>
    /// Runs the whole setup in order: main-thread caller, base services, container bindings, then
    /// the engines and screens built from those bindings.
    /// </summary>
    public MainLevel()
    {
        // Any exception from the setup is reported and logged but not rethrown. A failed step
        // leaves the object constructed with only the fields set before it; for example, if a
        // binding throws, enginesRoot stays null.
        try
        {
            MainThreadCaller.Init();
            InitBase();
            BuildContainerForContext();
            FillEngineRoot();
        }
        catch (Exception e)
        {
            // Sends the exception message and stack trace to the error reporter under a resolved
            // string, then writes the full exception to the console as well.
            ErrorReporter.LogHandledException(StringResolver.ResolveString(85278836), e.Message, e.StackTrace, null);
            Utility.Console.LogError("Unhandled exception: " + e);
        }
    }

    /// <summary>
    /// Assigned once in BuildContainerForContext; the private setter keeps outside code from
    /// replacing it.
    /// </summary>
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
    /// Initializes global registries and localized strings before any container binding. It also
    /// reads the crazy-logger flag, which BuildContainerForContext and FillContainers both check.
    /// </summary>
    void InitBase()
    {
        Bootstrapper.Init();
        TypeRegistry2.Init();
        LocalizationSetup.RegisterLocalizedStrings();
        // The flag is true only when a process with this name is running at the moment of the
        // check.
        _useCrazyLogger = ProcessChecker.IsProcessRunning("EnableSveltoCrazyLogLevel");
    }

    /// <summary>
    /// Bind&lt;I&gt;().AsSingle&lt;T&gt;() maps an interface or base type to an implementation, the
    /// overloads taking an instance register that exact object, and BindSelf&lt;T&gt; registers a
    /// type under itself. Apart from the instances constructed inline here, this method only
    /// registers types; the objects are requested later through Build calls in FillEngineRoot and
    /// FillContainers.
    /// </summary>
    void BuildContainerForContext()
    {
        // The container receives the shared notifier, the same one later used to broadcast
        // framework initialization and destruction.
        container = new ContextContainer(_contextNotifier);

        _tickEngine = new TickerAdapter();

        // The factory is given this context, which is the object bound below as
        // IEntitySystemContext.
        _gameObjectFactory = new GameObjectFactory(this);

        container.Bind<IMonoBehaviourFactory>()
            .AsSingle<MonoBehaviourFactory>(new MonoBehaviourFactory(this));

        container.Bind<IGameObjectFactory>()
            .AsSingle<IGameObjectFactory>(_gameObjectFactory);

        container.Bind<ChatController>().AsSingle<ChatController>(new ChatController(ConfigKind.Default));

        // Binds this object, so anything that asks for IEntitySystemContext gets this MainLevel
        // and can reach its container and engines root.
        container.Bind<IEntitySystemContext>().AsSingle<MainLevel>(this);

        container.Bind<IServiceRequestFactory>().AsSingle<OnlineServiceRequestFactory>();

        container.Bind<ITicker>().AsSingle<ITicker>(_tickEngine);

        container.Bind<ICubeCatalog>().AsSingle<CubeCatalog>();

        container.Bind<IEditorCubeFactory>().AsSingle<HologramCubeFactory>();

        container.Bind<ISimulationCubeFactory>().AsSingle<CubeFactory>();

        container.Bind<CubeCollection>().AsSingle<EditorCubeBuilder>();

        container.Bind<ChunkStorage>().AsSingle<CubeGrid>();

        container.Bind<ICommandFactory>().AsSingle<CommandFactory>();

        container.Bind<ICubeHolder>().AsSingle<CubeSelectionHolder>();

        container.Bind<ICursorMode>().AsSingle<CursorMode>();

        container.Bind<ICubeInventory>().AsSingle<CubeHolder>();

        container.Bind<ICubeDepotData>().AsSingle<CubeDepotData>();

        container.Bind<IWallet>().AsSingle<Wallet>();

        container.Bind<CubeInventoryService>().AsSingle<CubeTypeRegistry>();

        container.Bind<IUnlockedItemsData>().AsSingle<UnlockedItemsProvider>();

        container.Bind<IAmmoStore>().AsSingle<AmmoStore>();

        container.Bind<IVolumeSetter>().AsSingle<SetVolumesMothership>();

        // The real-money purchase handler depends on Steam readiness at binding time:
        // KeyboardController when the Steam manager is not ready, LoadingScreenScene when it is.
        // The check is made only once, here.
        if (!SteamManager.Instance().IsReady())
        {
            container.Bind<IRealMoneyPurchaseHandler>().AsSingle<KeyboardController>();
        }
        else
        {
            container.Bind<IRealMoneyPurchaseHandler>().AsSingle<LoadingScreenScene>();
        }

        container.Bind<IDispatchWorldSwitching>().AsSingle<AppFlags>();

        container.Bind<IFlagSetter>().AsSingle<NullBoolHandler>();

        container.Bind<IPlayerLevel>().AsSingle<PlayerLevel>();

        container.Bind<IPlayerLevelData>().AsSingle<PlayerLevelProvider>();

        container.Bind<ITierData>().AsSingle<TierDataProvider>();

        container.Bind<ITotalRPEarned>().AsSingle<TotalRPEarnedService>();

        container.Bind<ICubeCountTracker>().AsSingle<RpStore>();

        container.Bind<IAdvancementController>().AsSingle<CubeTotalsTracker>();

        container.Bind<IPlayerLevelAdvancementController>().AsSingle<PlayerLevelProgressController>();

        container.Bind<CubeSpawnRules>().AsSingle<LevelProgressionTracker>();

        container.Bind<FrameSource>().AsSingle<MachineAudio>();

        container.Bind<IMachineTeleportAudio>().AsSingle<MachineTeleportAudioFabric>();

        container.Bind<IPauseMenuController>().AsSingle<PauseMenuController>();

        container.Bind<IMapNavigator>().AsSingle<TypeRegistry>();

        container.Bind<FriendRequestService>().AsSingle<MapHighlighter>();

        container.Bind<IMapModel>().AsSingle<ServiceFactoryProvider>();

        container.Bind<IMapView>().AsSingle<ConnectionInitializer>();

        container.Bind<ICameraRig>().AsSingle<CameraRig>();

        container.Bind<BattleStatsServices>().AsSingle<ServiceRelationRegistry>();

        container.Bind<FactoryBase>().AsSingle<LevelModelFactory>();

        container.Bind<IHudPresenter>().AsSingle<HudPresenter>();

        container.Bind<ISettingsStore>().AsSingle<SettingsStore>();

        container.Bind<IScoreTracker>().AsSingle<RelationRequestFactory>();

        container.Bind<IHintSystem>().AsSingle<HintSystem>();

        container.BindSelf<DialogService>();

        container.BindSelf<RemoteFlagList>();

        container.BindSelf<CubeSaleController>();

        container.BindSelf<ICubeCategorySelection>();

        container.BindSelf<GunTypeValidator>();

        container.BindSelf<ExcessCpuMonitor>();

        container.BindSelf<SaveController>();

        container.BindSelf<CubePlacementController>();

        container.BindSelf<CubePowerTable>();

        container.BindSelf<IdleEngine>();

        container.BindSelf<CubeCatalog>();

        container.BindSelf<ItemNameLookup>();

        container.BindSelf<SpecialItemUnlockWatcher>();

        container.BindSelf<FrameUpdateService>();

        container.BindSelf<ErrorDialogPresenter>();

        container.BindSelf<AgentMovementState>();

        container.BindSelf<GridPieceMover>();

        container.BindSelf<ObjectRules>();

        container.BindSelf<PhysicsComponent>();

        container.BindSelf<MovementComponent>();

        container.BindSelf<BuildModeGuard>();

        container.BindSelf<GarageViewState>();

        container.BindSelf<CubeSelectorScreen>();

        container.BindSelf<AnswerDispatcher>();

        container.BindSelf<ShopScreen>();

        container.BindSelf<TechTreeScreen>();

        container.BindSelf<GarageInputGate>();

        container.BindSelf<SettingsScreenController>();

        container.BindSelf<SocialScreenComponent>();

        container.BindSelf<EnabledFlag>();

        container.BindSelf<GuiScreenController>();

        container.BindSelf<AudioListenerService>();

        container.BindSelf<QuitGuard>();

        container.BindSelf<SoundEngine>();

        container.BindSelf<IRewardsPresenter>();

        container.BindSelf<PlayerStatsController>();

        container.BindSelf<TransitionController>();

        container.BindSelf<DevMessagePresenter>();

        container.BindSelf<LoadoutScreen>();

        container.BindSelf<StatusReporter>();

        container.BindSelf<SceneNavigator>();

        container.BindSelf<GarageController>();

        container.BindSelf<GarageScreenController>();

        container.BindSelf<MachineTeleportView>();

        container.BindSelf<PlanetDialoguePresenter>();

        container.BindSelf<PlanetScreen>();

        container.BindSelf<AppFlags>();

        container.BindSelf<Mothership.RoboData>();

        container.BindSelf<ElapsedSecondsTimer>();

        container.BindSelf<CountdownTimer>();

        container.BindSelf<LoadingProgressService>();

        container.BindSelf<ChatNetworkService>();

        container.BindSelf<InventoryScreen>();

        // InventoryScreen is registered both under itself and under this interface; these are two
        // separate bindings.
        container.Bind<IShowGalaxyCashButton>().AsSingle<InventoryScreen>();

        container.Bind<IShowDepotButton>().AsSingle<ShopScreen>();

        container.Bind<IShowNewShopButton>().AsSingle<RobotShopScreen>();

        container.Bind<IShowPremiumButton>().AsSingle<StatsScreen>();

        container.BindSelf<PremiumTimer>();

        container.BindSelf<BattleLauncher>();

        container.BindSelf<NetworkConnectionMonitor>();

        container.BindSelf<PracticeModeScreenComponent>();

        container.BindSelf<TestModeLauncher>();

        container.BindSelf<PlatoonInvitePresenter>();

        container.BindSelf<PlatoonInvitePopupPresenter>();

        container.BindSelf<PlatoonStatusNotifier>();

        container.BindSelf<FriendListManager>();

        container.BindSelf<TeleportCooldownDialog>();

        container.BindSelf<ConsoleLogRelay>();

        container.BindSelf<ChatChannelService>();

        container.BindSelf<VolumeSettings>();

        container.BindSelf<AudioSettings>();

        container.BindSelf<ProfanityFilter>();

        container.BindSelf<LanguageService>();

        container.BindSelf<StatsScreen>();

        container.BindSelf<FriendInviteService>();

        container.BindSelf<ChatScreen>();

        container.BindSelf<InfoScreen>();

        container.BindSelf<GarageSlotController>();

        container.BindSelf<FirstVictoryBonusPresenter>();

        container.BindSelf<RewardCalculator>();

        // RobotShopPresenter is registered under IRobotShopView here and under itself two lines
        // below, as two separate bindings.
        container.Bind<IRobotShopView>().AsSingle<RobotShopPresenter>();

        container.BindSelf<RobotShopController>();

        container.BindSelf<RobotShopPresenter>();

        container.BindSelf<RobotShopScreen>();

        container.BindSelf<RobotShopDataLoader>();

        container.BindSelf<RobotShopCommunityPresenter>();

        container.BindSelf<TransactionService>();

        container.BindSelf<LevelLoader>();

        container.BindSelf<AmmoStore>();

        container.BindSelf<PurchaseManager>();

        container.BindSelf<Mothership.RobotShopLoadingPresenter>();

        container.BindSelf<ShopDataProvider>();

        container.BindSelf<RobotUploadController>();

        container.BindSelf<RateYourRobotController>();

        container.BindSelf<ScoreEngine>();

        container.BindSelf<FrameScheduler>();

        container.BindSelf<DetachedCubeFinder>();

        container.BindSelf<TimerEngine>();

        container.BindSelf<AffectedCubeTracker>();

        container.BindSelf<CameraOrbitController>();

        container.BindSelf<RoomLocator>();

        container.BindSelf<CubeContactTracker>();

        container.BindSelf<AudioPreferencesStore>();

        container.BindSelf<ResetOnSignal>();

        container.BindSelf<RemoteDataPresenter>();

        container.BindSelf<NormalModeAvailability>();

        container.BindSelf<ClassicModeAvailability>();

        container.BindSelf<ServiceInitializer>();

        container.BindSelf<PitModeAvailability>();

        container.BindSelf<PromoCodeController>();

        container.BindSelf<CodeScreenController>();

        container.BindSelf<GameObjectPool>();

        container.BindSelf<ChunkMeshManager>();

        container.BindSelf<GameLifecycleBinder>();

        container.BindSelf<RemoteFlagList>();

        container.BindSelf<CameraComponent>();

        container.BindSelf<CameraSettings>();

        container.BindSelf<ToggleSettingsService>();

        container.BindSelf<GameModeService>();

        container.BindSelf<OptionsScreen>();

        container.BindSelf<WelcomeScreenMediator>();

        container.BindSelf<ConfigStore>();

        container.BindSelf<Mothership.WeaponsUsedTracker>();
        container.BindSelf<GargeSlotsUsedTracker>();
        container.BindSelf<FrameworkStartup>();
        container.BindSelf<SessionStatsTracker>();
        container.BindSelf<LobbyState>();

        // Bound only when InitBase found the process running. FillContainers builds it under the
        // same check, so the build never asks for a type that was not bound.
        if (_useCrazyLogger)
        {
            container.BindSelf<CrazyLoggingController>();
        }

        container.BindSelf<LevelUpPresenter>();

        container.BindSelf<LevelProgressService>();

        container.BindSelf<ScreenEventSource>();

        container.BindSelf<PlayerSnapshotBuilder>();

        container.BindSelf<GameModeAvailabilityMessages>();
    }

    /// <summary>
    /// Creates the engines root, builds the screens, input and other engines from the container,
    /// and registers the engines and tickables. It then builds the remaining eager objects in
    /// FillContainers and initializes the maintenance dialog. It must run after
    /// BuildContainerForContext, because every Build here needs its binding.
    /// </summary>
    void FillEngineRoot()
    {
        EnginesRoot engineRoot = new EnginesRoot();

        // Stored through the property first, so the component methods and hierarchy callbacks have
        // an engines root from this point on.
        enginesRoot = engineRoot;

        // Built once and passed to the character input mapper below.
        ICursorMode cursorMode = container.Build<ICursorMode>();

        GuiScreenController screenController = container.Build<GuiScreenController>();

        // Every screen is built from the container and handed to the screen controller in one
        // array. IPauseMenuController is bound by interface, so it is converted to IGuiScreen with
        // as to fit the array's element type.
        screenController.AddScreens(new IGuiScreen[]
        {
            container.Build<IPauseMenuController>() as IGuiScreen,
            container.Build<TechTreeScreen>(),
            container.Build<CubeSelectorScreen>(),
            container.Build<ShopScreen>(),
            container.Build<SettingsScreenController>(),
            container.Build<LoadoutScreen>(),
            container.Build<GarageScreenController>(),
            container.Build<RobotShopScreen>(),
            container.Build<StatsScreen>(),
            container.Build<PlanetScreen>(),
            container.Build<PlanetDialoguePresenter>(),
            container.Build<InventoryScreen>(),
            container.Build<IRewardsPresenter>(),
            container.Build<TransitionController>(),
            container.Build<PracticeModeScreenComponent>(),
            container.Build<TestModeLauncher>(),
            container.Build<BattleLauncher>(),
            container.Build<GarageInputGate>(),
            container.Build<SocialScreenComponent>(),
            container.Build<ChatScreen>(),
            container.Build<InfoScreen>(),
            container.Build<CodeScreenController>(),
            container.Build<OptionsScreen>(),
            container.Build<WelcomeScreenMediator>(),
            container.Build<LevelUpPresenter>(),
            container.Build<PlayerStatsController>(),
            container.Build<ConfigStore>()
        });

        // The input engine reads the enabled flag and passes input through five plugins: character
        // mapping using the cursor mode, editing, mouse, handler and gamepad.
        InputEngine inputEngine = new InputEngine(container.Build<EnabledFlag>(), new IInputPlugin[] {
                    new CharacterInputMapper(cursorMode),
                    new EditingInputMapper(),
                    new MouseInputPlugin(),
                    new InputPluginHandler(),
                    new GamepadPlugin()
                });

        // The input engine and the launcher proximity engine are each added both to the engines
        // root and to the ticker, so they are registered as engines and also receive tick updates.
        engineRoot.AddEngine(inputEngine);

        _tickEngine.Add(inputEngine);

        LauncherProximityEngine launcherProximityEngine = new LauncherProximityEngine(_gameObjectFactory);

        engineRoot.AddEngine(launcherProximityEngine);

        _tickEngine.Add(launcherProximityEngine);

        // Added to the engines root only, not to the ticker, so nothing here gives it tick
        // updates.
        engineRoot.AddEngine(new RunOnWorldSwitchingEngine(container.Build<AppFlags>()));

        // ScheduledBuilder wraps the same screen controller that received the screens above and is
        // driven by the ticker.
        _tickEngine.Add(new ScheduledBuilder(screenController));

        // These services are built from the container and only ticked; none of them is added to
        // the engines root.
        _tickEngine.Add(container.Build<FrameUpdateService>());

        _tickEngine.Add(container.Build<StatusReporter>());

        _tickEngine.Add(container.Build<SceneNavigator>());

        _tickEngine.Add(container.Build<PremiumTimer>());

        _tickEngine.Add(container.Build<PlatoonInvitePopupPresenter>());

        _tickEngine.Add(container.Build<TeleportCooldownDialog>());

        _tickEngine.Add(container.Build<LoadoutScreen>());

        // Groups the screen controller with the three mode-availability objects and the game mode
        // service into one component.
        GameModeShortcuts gameModeShortcuts = new GameModeShortcuts(screenController,
            container.Build<NormalModeAvailability>(),
            container.Build<ClassicModeAvailability>(),
            container.Build<PitModeAvailability>(),
            container.Build<GameModeService>());

        enginesRoot.AddComponent(gameModeShortcuts);
        enginesRoot.AddComponent(container.Build<MovementComponent>());
        enginesRoot.AddComponent(container.Build<CameraComponent>());
        enginesRoot.AddComponent(container.Build<PhysicsComponent>());
        // InjectedComponent is created with new and then injected, rather than built through a
        // binding.
        enginesRoot.AddComponent(container.Inject(new InjectedComponent()));
        enginesRoot.AddComponent(container.Build<EditModeInput>());

        // Runs only after all engines and fixed components are registered.
        FillContainers();

        // Receives the factory and the screen controller that now holds every screen.
        MaintenanceDialogController.GetInstance().Initialize(_gameObjectFactory, screenController);
    }

    /// <summary>
    /// Builds objects that nothing else in this class asks for, so they exist from construction on.
    /// It then creates and injects the lobby state, scene tracker and level loader by hand and
    /// registers the first two with the notifier.
    /// </summary>
    void FillContainers()
    {
        // The returned objects are discarded; these calls only create and inject the instances
        // through their bindings.
        container.Build<Mothership.WeaponsUsedTracker>();
        container.Build<GargeSlotsUsedTracker>();
        container.Build<FrameworkStartup>();
        container.Build<SessionStatsTracker>();
        container.Build<TimerEngine>();
        container.Build<AffectedCubeTracker>();
        container.Build<ResetOnSignal>();
        container.Build<IdleEngine>();
        container.Build<SoundEngine>();
        container.Build<GameLifecycleBinder>();
        container.Build<ConsoleLogRelay>();

        // Only destruction notices are registered for this object, so it is not told about
        // framework initialization.
        _lobbyState = container.Inject(new LobbyState());

        _contextNotifier.AddFrameworkDestructionListener(_lobbyState);

        // Registered for both notices, so it gets NotifyFrameworkInitialized from
        // OnContextInitialized and NotifyFrameworkDeinitialized from OnContextDestroyed.
        _sceneTracker = container.Inject(new SceneTracker());

        _contextNotifier.AddFrameworkInitializationListener(_sceneTracker);

        _contextNotifier.AddFrameworkDestructionListener(_sceneTracker);

        // Injected like the others but registered with no notifier.
        _levelLoader = container.Inject(new LevelLoader());

        // Uses the same check as the binding, so the build and the binding stay in step.
        if (_useCrazyLogger)
            container.Build<CrazyLoggingController>();
    }

    /// <summary>
    /// Writes a four-digit year, then month, day, 24-hour hour, minutes, seconds and four
    /// fraction-of-second digits, all zero-padded and with no separators, 18 characters in all. For
    /// four-digit years, string order therefore matches time order.
    /// </summary>
    public string GetTimestamp(DateTime value)
    {
        return value.ToString("yyyyMMddHHmmssffff");
    }

    /// <summary>
    /// A component goes through AddComponent, which injects it and registers it with the engines
    /// root; any other MonoBehaviour is only injected.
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
    /// Only components are unregistered; other MonoBehaviours get no call, since adding them only
    /// injected them.
    /// </summary>
    public void OnMonobehaviourRemoved(MonoBehaviour mb)
    {
        if (mb is IComponent)
        {
            RemoveComponent(mb as IComponent);
        }
    }

    /// <summary>
    /// Injection happens before registration, so engines that receive the component find its
    /// dependencies already filled.
    /// </summary>
    public void AddComponent(IComponent component)
    {
        container.Inject(component);

        enginesRoot.AddComponent(component);
    }

    /// <summary>
    /// Only unregisters the component from the engines root; nothing is undone in the container.
    /// </summary>
    public void RemoveComponent(IComponent component)
    {
        enginesRoot.RemoveComponent(component);
    }

    /// <summary>
    /// Logs a resolved warning, forces a garbage collection, and tells the notifier's
    /// initialization listeners such as the scene tracker. It then sets up the error window and
    /// finally calls SpawnMotherShipFromLoadScreen.
    /// </summary>
    public void OnContextInitialized()
    {
        Utility.Console.LogWarning(StringResolver.ResolveString(85278965));

        GC.Collect();

        _contextNotifier.NotifyFrameworkInitialized();

        ErrorWindow.Init(_gameObjectFactory);

        // IDispatchWorldSwitching is bound to AppFlags in BuildContainerForContext, so the cast
        // yields that AppFlags object.
        AppFlags sw = container.Build<IDispatchWorldSwitching>() as AppFlags;

        sw.SpawnMotherShipFromLoadScreen();
    }

    /// <summary>
    /// Reaches the lobby state and scene tracker registered for destruction in FillContainers.
    /// </summary>
    public void OnContextDestroyed()
    {
        _contextNotifier.NotifyFrameworkDeinitialized();
    }

    /// <summary>
    /// Does nothing; per-object handling happens for each MonoBehaviour in OnMonobehaviourAdded.
    /// </summary>
    public void OnGameObjectAdded(GameObject gameObject)
    {
    }

    public void OnGameObjectRemoved(GameObject gameObject)
    {
    }
}
