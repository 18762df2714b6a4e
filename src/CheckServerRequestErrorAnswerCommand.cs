/*
 * Shows a generic error dialog whose header and body come from the injected
 * EquipmentSerializable's Mode. The constructor fills the OK label and subscribes the bonus flush
 * once. Each Execute disables the TankPhysicsProbe, builds the dialog, blocks keyboard shortcuts
 * and opens it. Pressing OK flushes the bonus at most once per command instance, then closes and
 * destroys the dialog.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class CheckServerRequestErrorAnswerCommand : ICommand, IInjectableCommand
{
    public CheckServerRequestErrorAnswerCommand(Svelto.Factories.IGameObjectFactory factory)
    {
        // The error data outlives each Execute, so handlers subscribed here and in Execute share
        // one invocation list.
        errorData = new GenericErrorData
        {
            okButtonText = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85325092))
        };
        // Subscribed before any Execute handler, so when OK is pressed the bonus flush runs before
        // the dialog is closed.
        errorData.onOkClicked += OnOkClicked;
        gameObjectFactory = factory;
    }

    [Inject]
    internal GuiScreenController GuiService
    {
        private get { return guiService; }
        set { guiService = value; }
    }

    [Inject]
    internal ICommandFactory CommandFactoryProperty
    {
        private get { return commandFactory; }
        set { commandFactory = value; }
    }

    [Inject]
    internal TankPhysicsProbe ErrorReporterProperty
    {
        private get { return errorReporter; }
        set { errorReporter = value; }
    }

    public ICommand Inject(object dependency)
    {
        // Keeps the dependency only if it is an EquipmentSerializable; otherwise data is null and
        // Execute fails when it reads Mode.
        data = dependency as EquipmentSerializable;
        return this;
    }

    public void Execute()
    {
        ErrorReporterProperty.Disable();
        errorData.header = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(data.Mode);
        errorData.body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(data.Mode);
        var genericErrorDialogue = gameObjectFactory.Build(StringResolver.ResolveString(85312979)).GetComponent<GenericErrorDialogue>();
        // Each Execute gets its own flag, captured by the handler below, so repeated OK clicks
        // close and destroy this dialog only once.
        bool dialogClosed = false;
        errorData.onOkClicked += delegate()
        {
            if (dialogClosed)
            {
                return;
            }

            dialogClosed = true;
            genericErrorDialogue.Close();
            GuiService.HandleGuiInput(GuiScreens.None, GuiInputType.Toggle);
            UnityEngine.Object.Destroy(genericErrorDialogue.gameObject);
        };
        // Keyboard shortcuts are blocked before the dialog opens; the OK handler later toggles the
        // GUI back to no screen.
        GuiService.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);
        genericErrorDialogue.Open(errorData);
    }

    private void FlushBonus()
    {
        // The flag makes BonusFlushCommand run at most once for this instance, however often OK is
        // pressed.
        if (!flushed)
        {
            // The single argument passed to the built command is true.
            var command = CommandFactoryProperty.Build<BonusFlushCommand>(new object[] {true});
            command.Execute();
            flushed = true;
        }
    }

    private void OnOkClicked()
    {
        FlushBonus();
    }

    private bool flushed;
    private EquipmentSerializable data;
    private GenericErrorData errorData;
    private Svelto.Factories.IGameObjectFactory gameObjectFactory;
    private GuiScreenController guiService;
    private ICommandFactory commandFactory;
    private TankPhysicsProbe errorReporter;
}
