/*
 * Sets up an offline practice match against AI, binding offline implementations of the stats
 * tracker, damage label animator, event dispatcher, server time client and spawn point provider.
 * There is no mode switch, so every stage builds a fixed set. The entity stage creates the minimap
 * and ping engines inline in the same inject, add and tick order as the multiplayer context. The
 * last stage starts the bound RobotSelectionController service, and its callback starts a
 * SinglePlayerAdventureComponentBuilder over the container.
 */
using Simulation;
using Svelto.IoC;
using Svelto.ServiceLayer;

public sealed class MainSimulationSinglePlayerAI : MainSimulation
{
    public MainSimulationSinglePlayerAI()
    {
    }

    /// <summary>
    /// Nothing to prepare; this context has no telemetry flag.
    /// </summary>
    protected override void Init()
    {
    }

    #region Framework Methods

    public override void SetUpContainerForContext()
    {
        // The pause menu controller bound here is built in SetUpEntitySystemForContext and
        // registered with the simulation builder as a IGuiScreen.
        container.Bind<IPauseMenuController>().AsSingle<TestModePauseMenuController>();
        container.Bind<IDependencyReceiver>().AsSingle<DelayedRefreshBehaviour>();
        container.Bind<IServiceRequestFactory>().AsSingle<ServiceRequestFactory>();
        container.Bind<IPlayerStatsTracker>().AsSingle<OfflinePlayerStatsTracker>();
        container.Bind<IDamageLabelAnimator>().AsSingle<OfflineDamageLabelAnimator>();
        // ICallbackSource resolves to RobotSelectionController. BuildClassesForContext starts this
        // service to launch the adventure builder.
        container.Bind<ICallbackSource>().AsSingle<RobotSelectionController>();
        container.BindSelf<OverclockerGraphicalEffects>();
        container.Bind<OverclockViewBase>().AsSingle<OverclockViewController>();
        container.BindSelf<CubeWeightTracker>();
        container.BindSelf<PracticeHudPresenter>();
        container.BindSelf<DelayedCleanupController>();
        container.BindSelf<PlayerObjectRemover>();
        container.BindSelf<SpectatorHintPresenter>();
        container.BindSelf<HudWidgetPresenter>();
        container.BindSelf<PracticeTargetPresenter>();
        container.BindSelf<AIOpponentSpawner>();
        container.BindSelf<CharacterInputComponent4>();
        container.BindSelf<CharacterInputHandler>();
        container.BindSelf<FloatBroadcaster>();
        container.BindSelf<ActionService>();
        container.BindSelf<PingRelay>();
        container.BindSelf<PingMarkerNotifier>();
        container.Bind<IViewFactoryProvider>().AsSingle<ModelViewFactory>();
        container.Bind<IScoreTracker>().AsSingle<RelationRequestFactory>();
        container.Bind<IHandlerRegistrar>().AsSingle<HandlerRegistrar>();
    }

    /// <summary>
    /// Network-facing services resolve to offline classes, and spawn points come from
    /// SpawnPointRotator.
    /// </summary>
    public override void SetupNetworkContainerForContext()
    {
        container.Bind<INetworkEventHandler>().AsSingle<NetworkEventSender>();
        container.Bind<EventDispatcher>().AsSingle<OfflineEventDispatcher>();
        container.Bind<IServerTimeClient>().AsSingle<UnityServerTimeClient>();
        container.Bind<SpawnPointProvider>().AsSingle<SpawnPointRotator>();
    }

    /// <summary>
    /// Left empty because the per-frame engines are added to _tickEngine directly in
    /// SetUpEntitySystemForContext.
    /// </summary>
    public override void SetupTickablesForContext()
    {
    }

    public override void SetUpEntitySystemForContext()
    {
        // The cast uses as, so a pause controller not derived from IGuiScreen becomes a null
        // entry.
        simulationBuilder.RegisterComponents(new IGuiScreen[] { container.Build<IPauseMenuController>() as IGuiScreen });

        // MapPingEngine and MiniMapPingPresenter are added as engines only. The other minimap
        // engines are also ticked each frame.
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

        // The components are added after all engines exist.
        MapModeController mapModeController = container.Build<MapModeController>();
        enginesRoot.AddComponent(mapModeController);
        CharacterInputComponent4 characterInputComponent = container.Build<CharacterInputComponent4>();
        enginesRoot.AddComponent(characterInputComponent);
        DelayedDestroyComponent delayedDestroyComponent = container.Build<DelayedDestroyComponent>();
        enginesRoot.AddComponent(delayedDestroyComponent);
    }

    /// <summary>
    /// Three factory objects are built, then the two practice HUD presenters are resolved from the
    /// container.
    /// </summary>
    public override void BuildGameObjects()
    {
        _gameObjectFactory.Build(StringResolver.ResolveString(85279504));
        _gameObjectFactory.Build(StringResolver.ResolveString(85279544));
        _gameObjectFactory.Build(StringResolver.ResolveString(85278887));
        container.Build<HUDPracticeKillsPresenter>();
        container.Build<HUDPracticeHighScorePresenter>();
    }

    /// <summary>
    /// Builds the bound practice singles so they exist before the service callback starts the
    /// adventure builder.
    /// </summary>
    public override void BuildClassesForContext()
    {
        container.Build<CubeWeightTracker>();
        container.Build<PracticeHudPresenter>();
        container.Build<DelayedCleanupController>();
        container.Build<PlayerObjectRemover>();
        container.Build<PracticeTargetPresenter>();
        container.Build<AIOpponentSpawner>();
        container.Build<IDependencyReceiver>();
        container.Build<ICallbackSource>().StartService(() =>
        {
            new SinglePlayerAdventureComponentBuilder(container).Start();
        });
    }
    #endregion
}
