/// <summary>
/// Shows a localized disconnection error dialog unless the game already has a result: it reports
/// the error, builds the dialog, blocks keyboard shortcuts and opens it. Clicking OK runs the
/// constructor's bonus flush first, then this call's handler, which closes and destroys the dialog.
/// ApplyMachineInputCommand needs Inject to supply a PitLeaderBoardData before Execute sets the
/// leader and pushes killer, victim and leader data to the HUD presenter.
/// </summary>
internal sealed class ShowDisconnectionDialog : Svelto.Command.ICommand
{
    /// <summary>
    /// Persists across Execute calls and OK clicks, so the bonus flush command runs at most once
    /// per instance.
    /// </summary>
    private bool bonusFlushed;

    private GenericErrorData errorData;

    private Svelto.Factories.IGameObjectFactory gameObjectFactory;

    private AppFlags appFlags;

    private GuiScreenController screenController;

    private ICommandFactory commandFactory;

    private GameStateHolder gameState;

    public ShowDisconnectionDialog(Svelto.Factories.IGameObjectFactory factory)
    {
        this.errorData = new GenericErrorData();
        this.errorData.header = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.MULTIPLAYER_GAME_DISCONNECTION);
        this.errorData.body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.MULTIPLAYER_GAME_DISCONNECTION);
        this.errorData.okButtonText = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85325092));
        // Subscribed in the constructor, so it runs before any handler added in Execute, because
        // multicast delegates invoke in subscription order.
        this.errorData.onOkClicked += () =>
        {
            this.FlushBonusOnce();
        };
        this.gameObjectFactory = factory;
    }

    [Svelto.IoC.Inject]
    public AppFlags Flags { private get { return this.appFlags; } set { this.appFlags = value; } }

    [Svelto.IoC.Inject]
    public GuiScreenController ScreenController { private get { return this.screenController; } set { this.screenController = value; } }

    [Svelto.IoC.Inject]
    public ICommandFactory Commands { private get { return this.commandFactory; } set { this.commandFactory = value; } }

    [Svelto.IoC.Inject]
    public GameStateHolder GameState { private get { return this.gameState; } set { this.gameState = value; } }

    public void Execute()
    {
        // Once a result exists, no dialog, error report or shortcut change occurs.
        if (this.GameState.HasResult())
        {
            return;
        }

        ErrorReporter.ReportError(StringResolver.ResolveString(85245709), StringResolver.ResolveString(85245737), null, null);
        GenericErrorDialogue dialog = this.gameObjectFactory.Build(StringResolver.ResolveString(85312979)).GetComponent<GenericErrorDialogue>();
        bool dialogClosed = false;
        // Each Execute adds its own handler; the captured dialogClosed flag makes repeated clicks
        // close and destroy that dialog only once.
        this.errorData.onOkClicked += () =>
        {
            if (dialogClosed)
            {
                return;
            }

            dialogClosed = true;
            dialog.Close();
            this.ScreenController.HandleGuiInput(GuiScreens.None, GuiInputType.Toggle);
            UnityEngine.Object.Destroy(dialog.gameObject);
        };
        // Keyboard shortcuts are blocked before the dialog opens; the OK handler toggles the GUI
        // to None after closing.
        this.ScreenController.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);
        dialog.Open(this.errorData);
    }

    private void FlushBonusOnce()
    {
        if (!this.bonusFlushed)
        {
            BonusFlushCommand command = this.Commands.Build<BonusFlushCommand>();
            command.Execute();
            // The flag is set only after Execute returns.
            this.bonusFlushed = true;
        }
    }
}

internal sealed class MachineInputBuffer
{
    internal System.Collections.Generic.List<MachineInputBuffer.BufferEntry> entries = new System.Collections.Generic.List<MachineInputBuffer.BufferEntry>();

    internal struct BufferEntry
    {
        internal SessionKind machine;

        internal string playerName;

        internal MessageKind input;

        internal float timestamp;

        internal string label;

        internal bool flagA;

        internal bool flagB;

        internal bool flagC;

        internal bool flagD;

        internal string description;

        internal bool flagE;

        internal string extra;
    }
}

internal sealed class ApplyMachineInputCommand : Svelto.Command.ICommand, Svelto.Command.IInjectableCommand
{
    private PitLeaderBoardData data;

    private PitModeHudPresenter machineInputRegistry;

    private PitLeaderService inputSink;

    [Svelto.IoC.Inject]
    internal PitModeHudPresenter MachineInputRegistry { get { return this.machineInputRegistry; } set { this.machineInputRegistry = value; } }

    [Svelto.IoC.Inject]
    internal PitLeaderService InputSink { private get { return this.inputSink; } set { this.inputSink = value; } }

    public Svelto.Command.ICommand Inject(object dependency)
    {
        // The as cast yields null for any other type, so Execute needs Inject to have received a
        // PitLeaderBoardData.
        this.data = dependency as PitLeaderBoardData;
        return this;
    }

    public void Execute()
    {
        // The leader is set on the service before the HUD presenter is notified.
        this.InputSink.SetLeader(this.data.GetLeaderId());
        this.MachineInputRegistry.OnPitStateChanged(this.data.GetKillerId(), this.data.GetKillerScore(), this.data.GetKillerStreak(), this.data.GetVictimId(), this.data.GetLeaderId());
    }
}

internal sealed class MachineSettings2
{
    public int maxItems = 20;

    public System.Collections.Generic.List<MachineSpec> items = new System.Collections.Generic.List<MachineSpec>();
}
