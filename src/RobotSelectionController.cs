/*
 * Waits for the machine store to report that all machines have loaded. It then calls the loaded
 * and once listeners, asks the server to validate the selected robot, and starts the robot
 * selection timer. An invalid result shows an error window, and acknowledging it stops the timer
 * and executes a BonusFlushCommand. Separately, item-changed events for a player slot switch
 * shortcuts to all shortcuts.
 */
using System;

using Svelto.Context;
using Svelto.IoC;
using Svelto.ServiceLayer;

sealed class RobotSelectionController : ComponentBase2, ICallbackSource, IWaitForFrameworkDestruction
{
    bool _isLoaded;
    /// <summary>
    /// Called when loading completes; these run only once because HandleMachinesLoaded unsubscribes
    /// itself, and the delegate itself is cleared only on framework destruction.
    /// </summary>
    Action _onceListeners;
    /// <summary>
    /// Holds one callback: StartService replaces it instead of appending.
    /// </summary>
    event Action _onLoaded;

    GuiScreenController _shortcutService;
    EventBus _eventDispatcher;
    TargetAssignments _playerAttributes;
    MachineStore _viewFactory;
    ICommandFactory _commandBuilder;
    IServiceRequestFactory _requestFactory;
    DecayTimer _robotSelectionState;

    public RobotSelectionController()
    {
        _onceListeners = () => { };
        _onLoaded = () => { };
    }

    public void AddOnceListener(Action listener)
    {
        _onceListeners += listener;
    }

    public void RemoveOnceListener(Action listener)
    {
        _onceListeners -= listener;
    }

    [Inject]
    internal GuiScreenController ShortcutServiceDependency
    {
        private get { return _shortcutService; }
        set { _shortcutService = value; }
    }

    [Inject]
    internal EventBus EventDispatcherDependency
    {
        private get { return _eventDispatcher; }
        set { _eventDispatcher = value; }
    }

    [Inject]
    internal TargetAssignments PlayerAttributesDependency
    {
        private get { return _playerAttributes; }
        set { _playerAttributes = value; }
    }

    [Inject]
    internal MachineStore ViewFactoryDependency
    {
        private get { return _viewFactory; }
        set { _viewFactory = value; }
    }

    [Inject]
    internal ICommandFactory CommandBuilderDependency
    {
        private get { return _commandBuilder; }
        set { _commandBuilder = value; }
    }

    [Inject]
    public IServiceRequestFactory RequestFactory
    {
        private get { return _requestFactory; }
        set { _requestFactory = value; }
    }

    [Inject]
    internal DecayTimer RobotSelectionStateDependency
    {
        private get { return _robotSelectionState; }
        set { _robotSelectionState = value; }
    }

    public void StartService(Action onLoaded)
    {
        _onLoaded = onLoaded;
    }

    public void OnDependenciesInjected()
    {
        ViewFactoryDependency.AddCompletedListener(HandleMachinesLoaded);
        EventDispatcherDependency.AddStatusListener(HandleItemChanged);
    }

    public void OnFrameworkDestroyed()
    {
        // Also swaps both delegates for no-ops, so nothing queued fires after destruction.
        ViewFactoryDependency.RemoveCompletedListener(HandleMachinesLoaded);
        EventDispatcherDependency.RemoveStatusListener(HandleItemChanged);

        _onLoaded = () => { };
        _onceListeners = () => { };
    }

    void HandleItemChanged(CubeViewInfo aViewInfo)
    {
        if (PlayerAttributesDependency.IsPlayerSlot(aViewInfo.playerId))
        {
            ShortcutServiceDependency.SetShortCutMode(ShortCutMode.AllShortCuts);
        }
    }

    void HandleMachinesLoaded()
    {
        // Unsubscribes first, so a later completion from the store cannot run this sequence again.
        ViewFactoryDependency.RemoveCompletedListener(HandleMachinesLoaded);

        _isLoaded = true;

        // _isLoaded has just been set, so this branch is always taken here.
        if (IsLoaded())
        {
            _onLoaded();
            _onLoaded = () => { };

            _onceListeners();

            // Validation starts only after all listeners have run.
            ValidateRobot();
        }

        // The timer starts whether or not validation later succeeds; only an acknowledged invalid
        // robot stops it.
        RobotSelectionStateDependency.Start();
    }

    bool IsLoaded()
    {
        return _isLoaded == true;
    }

    void ValidateRobot()
    {
        IValidateRobotRequest validateRobot = RequestFactory.Create<IValidateRobotRequest>();

        validateRobot.SetAnswer(new ServiceAnswer<bool>(
                                    HandleRobotValidated,
                                    HandleRobotValidationError));

        validateRobot.Execute();
    }

    void HandleRobotValidated(bool isValid)
    {
        // A valid robot needs no action; an invalid one blocks play with an error window.
        if (!isValid)
        {
            ErrorWindow.ShowErrorWindow(
                new GenericErrorData(
                    ServerOperationCode.CANNOT_PLAY_INVALID_ROBOT,
                    StringResolver.ResolveString(85283662),
                    HandleInvalidRobotAcknowledged),
                true);
        }
    }

    void HandleRobotValidationError(ServiceBehaviour aServiceBehaviour)
    {
        ErrorWindow.ShowStandardErrorWindow(aServiceBehaviour);
    }

    void HandleInvalidRobotAcknowledged()
    {
        // The timer stops before the flush command executes.
        RobotSelectionStateDependency.Stop();

        BonusFlushCommand command = CommandBuilderDependency.Build<BonusFlushCommand>();

        command.Execute();
    }
}
