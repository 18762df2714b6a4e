/*
 * Configures the dependency container, tick engine and entity engines for a networked match,
 * choosing the bindings by the current game mode. Each override handles one stage of context
 * setup, and every stage reads the mode again from AppFlags. For that reason the Normal/Ranked,
 * Challenge/ClassicMode and Pit groupings repeat across the switches, and a type built or ticked
 * in a later stage relies on the binding made for that mode here. Objects that need framework
 * start or teardown callbacks are injected and then registered with _contextNotifier. They are
 * also kept in fields. The last stage starts the bound ICallbackSource service, and its callback
 * launches the NetworkBootstrapper.
 */
using Simulation;
using Simulation.Pit;
using Svelto.Context;
using Svelto.Factories;
using Svelto.IoC;
using Svelto.ServiceLayer;

public sealed class MainSimulationMultiplayer : MainSimulation
{
    public MainSimulationMultiplayer()
    {
    }

    protected override void Init()
    {
        // The flag is read in three places: the bindings in SetUpContainerForContext, the
        // tickables and the class builds. Set to true here, the telemetry services are bound,
        // ticked and built in Normal and Ranked matches.
        _enableTelemetryTracking = true;
    }

    #region Framework Methods

    public override void SetUpContainerForContext()
    {
        // The request factory is bound before the mode switch, so every mode gets
        // OnlineServiceRequestFactory.
        container.Bind<IServiceRequestFactory>().AsSingle<OnlineServiceRequestFactory>();
        
        // Normal and Ranked share one binding set and Challenge and ClassicMode share another. Pit
        // has its own. A mode value matching none of these cases gets only the common bindings
        // after the switch.
        switch (AppFlags.GetGameMode())
        {
            case GameModeType.Normal:
            case GameModeType.Ranked:
                {
                    container.Bind<IPauseMenuController>().AsSingle<PauseMenuPresenter>();
                    container.Bind<IDependencyReceiver>().AsSingle<TooltipPresenter2>();
                    container.BindSelf<HudWidgetPresenter>();
                    container.BindSelf<SpectatorHintPresenter>();
                    container.BindSelf<OverclockerGraphicalEffects>();
                    container.BindSelf<TeamBaseDestructionAudioTrigger>();
                    container.BindSelf<SupernovaSpawner>();
                    container.Bind<IPauseMenuController>().AsSingle<PauseMenuPresenter>();
                    container.BindSelf<NormalModeBattleStatsPresenter>();
                    container.BindSelf<FusionShieldAudio>();
                    container.BindSelf<MachineModelLoader>();
                    container.BindSelf<FusionTowersLoader>();
                    container.BindSelf<BattleStatsTicker>();
                    // The telemetry bindings are guarded by the same flag that
                    // SetupTickablesForContext and BuildClassesForContext check. That keeps those
                    // stages building only what was bound here.
                    if (_enableTelemetryTracking)
                    {
                        container.BindSelf<OwGameEventsBridge>();
                        container.BindSelf<PlayerLevelReporter>();
                        container.BindSelf<OWRunTimeDataCollector>();
                    }
                    container.BindSelf<BattleHudPresenter>();
                    container.BindSelf<PlayerDataLoader>();
                    container.BindSelf<ResourceRateTicker>();
                    container.BindSelf<ScoreTicker>();
                    container.BindSelf<SurrenderVoteController>();
                    container.BindSelf<RoundTimer>();
                    container.BindSelf<CoreEventBus>();
                    container.BindSelf<FrameworkLifecycleHub>();
                    container.BindSelf<GameEventListener>();
                    container.BindSelf<HealAssistBonusHandler>();
                    // IPlayerStatsTracker resolves to EventRelay in both non-Pit groups. Pit maps
                    // it to PitStatsTracker.
                    container.Bind<IPlayerStatsTracker>().AsSingle<EventRelay>();
                    container.BindSelf<BattleStatsPresenter>();
                    container.Bind<ICallbackSource>().AsSingle<LobbyLoadingController>();
                    container.BindSelf<CharacterInputComponent4>();
                    container.BindSelf<CharacterInputHandler>();
                    container.BindSelf<FloatBroadcaster>();
                    container.BindSelf<ActionService>();
                    container.BindSelf<PingRelay>();
                    container.BindSelf<PingMarkerNotifier>();
                    // The overclock view differs by mode. Normal and Ranked use
                    // OverclockViewController, while the other modes use OverclockLevelHandler.
                    container.Bind<OverclockViewBase>().AsSingle<OverclockViewController>();
                    break;
                }
                
            case GameModeType.Challenge:
            case GameModeType.ClassicMode:
                {
                    container.Bind<IPauseMenuController>().AsSingle<ClassicModePauseMenuController>();
                    container.Bind<IDependencyReceiver>().AsSingle<TooltipPresenter>();
                    container.BindSelf<TeamStatsPresenter>();
                    container.BindSelf<PlayerObjectRemover>();
                    container.BindSelf<HealthUpdater>();
                    container.BindSelf<GameEventListener>();
                    container.BindSelf<HealAssistBonusHandler>();
                    container.Bind<IPlayerStatsTracker>().AsSingle<EventRelay>();
                    container.BindSelf<BattleStatsPresenter>();
                    container.Bind<ICallbackSource>().AsSingle<LobbyLoadingController>();
                    container.BindSelf<CharacterInputComponent4>();
                    container.BindSelf<CharacterInputHandler>();
                    container.BindSelf<FloatBroadcaster>();
                    container.BindSelf<ActionService>();
                    container.BindSelf<PingRelay>();
                    container.BindSelf<PingMarkerNotifier>();
                    container.Bind<OverclockViewBase>().AsSingle<OverclockLevelHandler>();
                    break;
                }
            case GameModeType.Pit:
                {
                    container.Bind<IPauseMenuController>().AsSingle<PitPauseMenuController>();
                    container.BindSelf<FullHealGraphicalEffects>();
                    container.BindSelf<IEffectEventBus>();
                    container.BindSelf<HealSpreadController>();
                    container.BindSelf<PlayerStateService>();
                    container.BindSelf<PitLeaderGraphicalEffect>();
                    container.BindSelf<PitScorePresenter>();
                    container.BindSelf<PitModeHudPresenter>();
                    container.Bind<IPlayerStatsTracker>().AsSingle<PitStatsTracker>();
                    // In Pit, requests for BattleStatsPresenter resolve to MainMenuBootstrap. The
                    // _battleStatsPresenter built later in SetUpEntitySystemForContext is
                    // therefore that type in Pit matches.
                    container.Bind<BattleStatsPresenter>().AsSingle<MainMenuBootstrap>();
                    container.Bind<IDependencyReceiver>().AsSingle<GameBootstrap>();
                    // Each mode binds its own ICallbackSource. BuildClassesForContext calls
                    // StartService on whichever one is bound here to begin the network bootstrap.
                    container.Bind<ICallbackSource>().AsSingle<ScreenBuildCommand>();
                    container.BindSelf<MatchInitializer>();
                    container.BindSelf<IntEventSource>();
                    container.Bind<OverclockViewBase>().AsSingle<OverclockLevelHandler>();
                    break;
                }
        }

        // The bindings from here on apply to every mode. The three bonus tickers are built and
        // added to the tick engine in SetupTickablesForContext whatever the mode.
        container.BindSelf<BonusTicker>();
        container.BindSelf<BaseBonusTicker>();
        container.BindSelf<HealCubesBonusTicker>();
        container.Bind<IDamageLabelAnimator>().AsSingle<PlayerNameLabelPresenter>();
        // ChatController and DialogService are bound to instances created here instead of being
        // constructed by the container. The chat controller is given the battle configuration.
        container.Bind<ChatController>().AsSingle<ChatController>(new ChatController(ConfigKind.Battle));
        container.Bind<DialogService>().AsSingle<DialogService>(new DialogService());
        container.BindSelf<RemoteFlagList>();
        container.BindSelf<TeamBaseEvents>();
        container.BindSelf<FadeController>();
        container.BindSelf<RemoteInputDispatcher>();
        container.BindSelf<ChatScreen>();
        container.BindSelf<ChatNetworkService>();
        container.Bind<IInputCharacterObserver>().AsSingle<InputCharacterObserver>();

        // The handler is created directly, then injected so its dependencies are filled. Only
        // after that is it registered for the framework initialization callback. The field keeps
        // it referenced for the life of the context.
        _startupRequestHandler = new StartupRequestHandler();
        container.Inject(_startupRequestHandler);
        _contextNotifier.AddFrameworkInitializationListener(_startupRequestHandler);

        // Same create, inject, register sequence as the startup handler, for the settings
        // initializer.
        _settingsInitializer = new SettingsInitializer();
        container.Inject(_settingsInitializer);
        _contextNotifier.AddFrameworkInitializationListener(_settingsInitializer);
    }

    public override void SetupNetworkContainerForContext()
    {
        container.Bind<INetworkEventHandler>().AsSingle<LobbyRequestHandler>();
        container.Bind<IServerTimeClient>().AsSingle<ServerTimeClient>();
        container.Bind<SpawnPointProvider>().AsSingle<SpawnPointSelector>();
        container.BindSelf<LobbyPlayerListPresenter>();

        // Pit matches resolve BattleExitController to WorldSwitchBinder, and all other modes use the
        // class itself. BuildClassesForContext builds BattleExitController in every mode, so this
        // choice decides which type it gets.
        if (GameModeRules.IsPitMode(AppFlags.GetGameMode()))
        {
            container.Bind<BattleExitController>().AsSingle<WorldSwitchBinder>();
        }
        else
        {
            container.BindSelf<BattleExitController>();
        }
    }

    /// <summary>
    /// Each tickable is resolved from the container and then added to _tickEngine. A ticker that is
    /// also bound as a single is the same instance other classes receive.
    /// </summary>
    public override void SetupTickablesForContext()
    {
        _tickEngine.Add(container.Build<LobbyStartTimer>());
        _tickEngine.Add(container.Build<BaseBonusTicker>());
        _tickEngine.Add(container.Build<BonusTicker>());
        _tickEngine.Add(container.Build<HealCubesBonusTicker>());

        // These tickers are bound only in the Normal/Ranked branch of SetUpContainerForContext.
        // This check must therefore select only modes that branch handles.
        if (GameModeRules.IsStandardMode(AppFlags.GetGameMode()))
        {
            // Same telemetry flag as in SetUpContainerForContext. The data collector is ticked
            // only when it was bound there.
            if (_enableTelemetryTracking)
            {
                _tickEngine.Add(container.Build<OWRunTimeDataCollector>());
            }
            _tickEngine.Add(container.Build<BattleStatsTicker>());
            _tickEngine.Add(container.Build<ResourceRateTicker>());
            _tickEngine.Add(container.Build<ScoreTicker>());
        }
    }

    public override void SetUpEntitySystemForContext()
    {
        // The entity database is injected and added as an engine before any other engine or
        // component in this stage.
        EntitiesDB db = container.Inject(new EntitiesDB());
        enginesRoot.AddEngine(db);

        // The stats presenter is kept in a field. The same instance is added as an engines-root
        // component and registered with the simulation builder below.
        _battleStatsPresenter = container.Build<BattleStatsPresenter>();
        enginesRoot.AddComponent(_battleStatsPresenter);

        // The pause menu is resolved through its interface and cast with as. If the bound
        // controller does not derive from IGuiScreen, the array entry is null instead of an
        // exception being thrown.
        simulationBuilder.RegisterComponents(new IGuiScreen[]
        {
            container.Build<IPauseMenuController>() as IGuiScreen,
            container.Build<ChatScreen>(),
            _battleStatsPresenter
        });

        switch (AppFlags.GetGameMode())
        {
            case GameModeType.Normal:
            case GameModeType.Ranked:
                {
                    // Both non-Pit groups get the shared minimap and ping engines. Pit matches get
                    // none of them.
                    AddMapEngines();

                    // One surrender vote controller serves as both an engines-root component and a
                    // per-frame tickable.
                    SurrenderVoteController surrenderVoteController = container.Build<SurrenderVoteController>();
                    enginesRoot.AddComponent(surrenderVoteController);
                    _tickEngine.Add(surrenderVoteController);

                    // The lifecycle hub is added as an engine and as a tickable, using the same
                    // instance for both.
                    FrameworkLifecycleHub frameworkLifecycleHub = container.Build<FrameworkLifecycleHub>();
                    enginesRoot.AddEngine(frameworkLifecycleHub);
                    _tickEngine.Add(frameworkLifecycleHub);

                    enginesRoot.AddEngine(container.Inject(new ShieldEngine()));

                    // The core shield engine joins four registries: the engines root, the tick
                    // engine, and the initialization and destruction listeners. The field holds
                    // the reference.
                    _coreShieldEngine = container.Inject(new CoreShieldEngine());
                    enginesRoot.AddEngine(_coreShieldEngine);
                    _tickEngine.Add(_coreShieldEngine);
                    _contextNotifier.AddFrameworkInitializationListener(_coreShieldEngine);
                    _contextNotifier.AddFrameworkDestructionListener(_coreShieldEngine);

                    container.Inject(new PlayerHitSoundHandler());

                    // Normal/Ranked and Challenge/ClassicMode add the same two input and
                    // delayed-destroy components. Pit does not.
                    CharacterInputComponent4 characterInputComponent = container.Build<CharacterInputComponent4>();
                    enginesRoot.AddComponent(characterInputComponent);
                    DelayedDestroyComponent delayedDestroyComponent = container.Build<DelayedDestroyComponent>();
                    enginesRoot.AddComponent(delayedDestroyComponent);
                    break;
                }

            case GameModeType.Challenge:
            case GameModeType.ClassicMode:
                {
                    AddMapEngines();

                    CharacterInputComponent4 characterInputComponent = container.Build<CharacterInputComponent4>();
                    enginesRoot.AddComponent(characterInputComponent);
                    DelayedDestroyComponent delayedDestroyComponent = container.Build<DelayedDestroyComponent>();
                    enginesRoot.AddComponent(delayedDestroyComponent);
                    break;
                }

            case GameModeType.Pit:
                {
                    // Pit creates a fresh MatchInitializer here instead of building the
                    // container-bound one. It is registered only for the destruction callback.
                    _matchInitializer = new MatchInitializer();
                    container.Inject(_matchInitializer);
                    _contextNotifier.AddFrameworkDestructionListener(_matchInitializer);
                    break;
                }
        }

        // The inventory manager is given the game object factory before it is added as an engine.
        var inventoryManager = container.Build<InventoryManager>();
        inventoryManager.Initialize(_gameObjectFactory);
        enginesRoot.AddEngine(inventoryManager);

        // The components from here on are added in every mode.
        NetworkMessagingFaultClearController networkMessagingFaultClearController = container.Build<NetworkMessagingFaultClearController>();
        enginesRoot.AddComponent(networkMessagingFaultClearController);
        IInputCharacterObserver inputCharacterObserver = container.Build<IInputCharacterObserver>();
        enginesRoot.AddComponent(inputCharacterObserver);
        MapModeController mapModeController = container.Build<MapModeController>();
        enginesRoot.AddComponent(mapModeController);
        enginesRoot.AddComponent(container.Build<FirstMoveAnalyticsComponent>());
        enginesRoot.AddComponent(container.Build<ZoomInputComponent>());
        LifeEventSource lifeEventSource = container.Build<LifeEventSource>();
        enginesRoot.AddComponent(lifeEventSource);
        enginesRoot.AddComponent(container.Build<ClientDisconnectComponent>());

        // All three audio handlers follow the same pattern: inject, register for both
        // initialization and destruction callbacks, and keep the instance in a field.
        _towerUnderAttackAudioHandler = container.Inject(new TowerUnderAttackAudioHandler());
        _contextNotifier.AddFrameworkInitializationListener(_towerUnderAttackAudioHandler);
        _contextNotifier.AddFrameworkDestructionListener(_towerUnderAttackAudioHandler);

        _teamBaseAudioAlert = container.Inject(new TeamBaseAudioAlert());
        _contextNotifier.AddFrameworkInitializationListener(_teamBaseAudioAlert);
        _contextNotifier.AddFrameworkDestructionListener(_teamBaseAudioAlert);

        _battleAudioAlert = container.Inject(new BattleAudioAlert());
        _contextNotifier.AddFrameworkInitializationListener(_battleAudioAlert);
        _contextNotifier.AddFrameworkDestructionListener(_battleAudioAlert);
    }

    /// <summary>
    /// Each engine is created with new, injected, and added to the engines root. Engines that need
    /// per-frame work are also added to _tickEngine, while MapPingEngine and MiniMapPingPresenter
    /// are not ticked. The single-player context repeats the same sequence inline.
    /// </summary>
    void AddMapEngines()
    {
        MapPingEngine mapPingEngine = container.Inject(new MapPingEngine());
        enginesRoot.AddEngine(mapPingEngine);

        DelayedDestroyEngine delayedDestroyEngine = container.Inject(new DelayedDestroyEngine());
        enginesRoot.AddEngine(delayedDestroyEngine);
        _tickEngine.Add(delayedDestroyEngine);

        MapPingFadeEngine mapPingEngine2 = container.Inject(new MapPingFadeEngine());
        enginesRoot.AddEngine(mapPingEngine2);
        _tickEngine.Add(mapPingEngine2);

        MiniMapPingPresenter miniMapPingPresenter = container.Inject(new MiniMapPingPresenter());
        enginesRoot.AddEngine(miniMapPingPresenter);

        MinimapIconEngine minimapIconEngine = container.Inject(new MinimapIconEngine());
        enginesRoot.AddEngine(minimapIconEngine);
        _tickEngine.Add(minimapIconEngine);

        MiniMapInputController miniMapInputController = container.Inject(new MiniMapInputController());
        enginesRoot.AddEngine(miniMapInputController);
        _tickEngine.Add(miniMapInputController);

        MinimapZoomEngine minimapZoomEngine = container.Inject(new MinimapZoomEngine());
        enginesRoot.AddEngine(minimapZoomEngine);
        _tickEngine.Add(minimapZoomEngine);

        MinimapViewEngine minimapViewEngine = container.Inject(new MinimapViewEngine());
        enginesRoot.AddEngine(minimapViewEngine);
        _tickEngine.Add(minimapViewEngine);
    }

    /// <summary>
    /// Pit builds only the final object shared by all modes. Standard modes build two mode-specific
    /// objects first, and the other non-Pit modes build three.
    /// </summary>
    public override void BuildGameObjects()
    {
        if (AppFlags.GetGameMode() != GameModeType.Pit)
        {
            if (GameModeRules.IsStandardMode(AppFlags.GetGameMode()))
            {
                _gameObjectFactory.Build(StringResolver.ResolveString(85278866));
                _gameObjectFactory.Build(StringResolver.ResolveString(85278904));
            }
            else
            {
                _gameObjectFactory.Build(StringResolver.ResolveString(85278887));
                _gameObjectFactory.Build(StringResolver.ResolveString(85279573));
                _gameObjectFactory.Build(StringResolver.ResolveString(85279613));
            }
        }

        _gameObjectFactory.Build(StringResolver.ResolveString(85279585));
    }

    /// <summary>
    /// Building these bound singles forces them into existence even when nothing else requests
    /// them. The per-mode lists must match the bindings made for the same mode.
    /// </summary>
    public override void BuildClassesForContext()
    {
        switch (AppFlags.GetGameMode())
        {
            case GameModeType.Normal:
            case GameModeType.Ranked:
                container.Build<TeamBaseDestructionAudioTrigger>();
                container.Build<FusionShieldAudio>();
                container.Build<MachineModelLoader>();
                container.Build<BattleStatsTicker>();
                container.Build<HealAssistBonusHandler>();
                container.Build<GameEventListener>();
                container.Build<RadarSpottingHandler>();
                if (_enableTelemetryTracking)
                {
                    container.Build<OwGameEventsBridge>();
                    container.Build<PlayerLevelReporter>();
                }
                break;
            case GameModeType.Challenge:
            case GameModeType.ClassicMode:
                container.Build<GameEventListener>();
                container.Build<HealAssistBonusHandler>();
                container.Build<PlayerObjectRemover>();
                container.Build<HealthUpdater>();
                container.Build<RadarSpottingHandler>();
                break;
            case GameModeType.Pit:
                container.Build<PitLeaderGraphicalEffect>();
                container.Build<HealSpreadController>();
                break;
        }

        // These builds and the bootstrap that follows run in every mode. The radar spotting (built
        // above) runs only where there is a minimap to show it: the Pit has none.
        container.Build<BattleExitController>();
        container.Build<FadeController>();
        // StartService is given a callback that creates a NetworkBootstrapper with this context,
        // the container and a MonoBehaviourFactory over this object, then starts it. When the
        // callback runs is decided by the bound ICallbackSource.
        container.Build<ICallbackSource>().StartService(() =>
        {
            new NetworkBootstrapper(this, container, new MonoBehaviourFactory(this)).Start();
        }
        );
    }
    #endregion

    /// <summary>
    /// The fields below hold objects registered with the context notifier or reused across stages.
    /// </summary>
    BattleStatsPresenter _battleStatsPresenter;
    StartupRequestHandler _startupRequestHandler;
    SettingsInitializer _settingsInitializer;
    TowerUnderAttackAudioHandler _towerUnderAttackAudioHandler;
    TeamBaseAudioAlert _teamBaseAudioAlert;
    CoreShieldEngine _coreShieldEngine;
    BattleAudioAlert _battleAudioAlert;
    MatchInitializer _matchInitializer;
    /// <summary>
    /// Set only in Init, and read by every stage that binds, ticks or builds telemetry services.
    /// </summary>
    bool _enableTelemetryTracking;
}
