/*
 * The composition root of test mode: the player drives the robot just saved in the garage on a
 * test map, offline. Like the practice battle it binds the offline request factory, stats and
 * network classes and spawns the robot through the offline game server once the robot is ready;
 * unlike it there are no AI opponents and no practice HUD, and its pause menu offers teleport
 * and leaving only.
 */
using Svelto.IoC;
using Svelto.ServiceLayer;

public sealed class MainSimulationTestMode : MainSimulation
{
    public MainSimulationTestMode()
    {
    }

    protected override void Init()
    {
    }

    #region Framework Methods

    public override void SetUpContainerForContext()
    {
        container.Bind<IPauseMenuController>().AsSingle<TestModePauseMenuController>();
        container.Bind<IServiceRequestFactory>().AsSingle<ServiceRequestFactory>();
        container.Bind<IPlayerStatsTracker>().AsSingle<OfflinePlayerStatsTracker>();
        container.Bind<IDamageLabelAnimator>().AsSingle<OfflineDamageLabelAnimator>();
        container.Bind<ICallbackSource>().AsSingle<RobotSelectionController>();
        container.Bind<OverclockViewBase>().AsSingle<OverclockViewController>();
        container.BindSelf<CharacterInputComponent4>();
        container.BindSelf<CharacterInputHandler>();
        container.BindSelf<FloatBroadcaster>();
        container.BindSelf<ActionService>();
        container.BindSelf<PingRelay>();
        container.BindSelf<PingMarkerNotifier>();
    }

    public override void SetupNetworkContainerForContext()
    {
        container.Bind<INetworkEventHandler>().AsSingle<NetworkEventSender>();
        container.Bind<EventDispatcher>().AsSingle<OfflineEventDispatcher>();
        container.Bind<IServerTimeClient>().AsSingle<UnityServerTimeClient>();
        container.Bind<SpawnPointProvider>().AsSingle<SpawnPointRotator>();
    }

    public override void SetupTickablesForContext()
    {
    }

    public override void SetUpEntitySystemForContext()
    {
        simulationBuilder.RegisterComponents(new IGuiScreen[] { container.Build<IPauseMenuController>() as IGuiScreen });

        MapModeController mapModeController = container.Build<MapModeController>();
        enginesRoot.AddComponent(mapModeController);
        CharacterInputComponent4 characterInputComponent = container.Build<CharacterInputComponent4>();
        enginesRoot.AddComponent(characterInputComponent);
    }

    public override void BuildGameObjects()
    {
        _gameObjectFactory.Build(StringResolver.ResolveString(85278887));
    }

    public override void BuildClassesForContext()
    {
        container.Build<ICallbackSource>().StartService(() =>
        {
            new SinglePlayerAdventureComponentBuilder(container).Start();
        });
    }
    #endregion
}
