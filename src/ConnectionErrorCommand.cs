/*
 * Pings the configured server address, then reports a connection failure to the player in an error
 * dialogue. Inject stores the connection type, and Execute starts the ping as a coroutine on
 * TaskRunner. PerformPing hands the timeout result to PingComplete, which logs, fills errorData
 * and opens the dialogue. The OK button runs two handlers on the shared errorData: one from the
 * constructor that builds and runs a BonusFlushCommand the first time, and one from PingComplete
 * that closes and destroys the dialogue.
 */
using Svelto.Command;
using Svelto.Factories;
using Svelto.IoC;
using UnityEngine;

/// <summary>
/// A command that processes port connection status.
/// </summary>
internal sealed class ConnectionErrorCommand : ICommand, IInjectableCommand
{
    private string connectionType;
    /// <summary>
    /// Seconds PerformPing waits for the ping to finish before treating it as timed out.
    /// </summary>
    private readonly float pingTimeout = 5f;
    /// <summary>
    /// Set after the first OK click, so the flush command runs at most once per instance even if OK
    /// fires again.
    /// </summary>
    private bool commandExecuted;
    private GenericErrorData errorData;
    private readonly IGameObjectFactory gameObjectFactory;
    private AppFlags appFlags;
    private GuiScreenController screenController;
    private ICommandFactory commandFactory;

    public ConnectionErrorCommand(IGameObjectFactory aFactory)
    {
        errorData = new GenericErrorData();
        errorData.okButtonText = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85325092));
        // Registered here, before PingComplete adds its close handler, so this handler is invoked
        // first on OK.
        errorData.onOkClicked += () =>
            {
                OnOKClicked();
            };
        gameObjectFactory = aFactory;
    }

    [Inject]
    public AppFlags Resources
    {
        private get
        {
            return appFlags;
        }

        set
        {
            appFlags = value;
        }
    }

    [Inject]
    public GuiScreenController InputBlocker
    {
        private get
        {
            return screenController;
        }

        set
        {
            screenController = value;
        }
    }

    [Inject]
    public ICommandFactory ObjectFactory
    {
        private get
        {
            return commandFactory;
        }

        set
        {
            commandFactory = value;
        }
    }

    public ICommand Inject(object aInjectionData)
    {
        // The as-cast leaves connectionType null for a non-string argument; that null then goes
        // into the log and into the [CONNECTION_TYPE] replacement, which Replace treats as an
        // empty string.
        connectionType = aInjectionData as string;
        return this;
    }

    public void Execute()
    {
        // Execute returns at once; the dialogue appears only after the ping finishes or times out.
        TaskRunner.Instance.Run(PerformPing(pingTimeout), true);
    }

    private void PingComplete(bool isTimeOut)
    {
        // No finished ping within pingTimeout selects the IP failure text; a ping that finishes in
        // time, whatever its result, selects the port failure text.
        if(isTimeOut)
        {
            ErrorReporter.Log(string.Concat(new object[]
            {
            StringResolver.ResolveString(85244973),
            GameTime.IPAddress,
            " on port :  ",
            GameTime.PortNumber,
            StringResolver.ResolveString(85245162),
            connectionType,
            StringResolver.ResolveString(85320669)}), "MultiPlayerErrorInvite", null, null);
            errorData.header = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.MULTIPLAYER_IP_CONNECTION_FAILURE);
            errorData.body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.MULTIPLAYER_IP_CONNECTION_FAILURE);
        }
        else
        {
            ErrorReporter.Log(string.Concat(new object[]
            {
            StringResolver.ResolveString(85245098),
            GameTime.IPAddress,
            " on port :  ",
            GameTime.PortNumber,
            StringResolver.ResolveString(85245162),
            connectionType,
            StringResolver.ResolveString(85320669)}), "MultiPlayerErrorInvite", null, null);
            errorData.header = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.MULTIPLAYER_PORT_CONNECTION_FAILURE);
            errorData.body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.MULTIPLAYER_PORT_CONNECTION_FAILURE);
        }

        // Placeholders are filled after the localized body is chosen, e.g. [SERVER_PORT] becomes
        // GameTime.PortNumber converted to text.
        errorData.body = errorData.body.Replace("[SERVER_IP]", GameTime.IPAddress);
        errorData.body = errorData.body.Replace("[SERVER_PORT]", GameTime.PortNumber.ToString());
        errorData.body = errorData.body.Replace("[CONNECTION_TYPE]", connectionType);
        GenericErrorDialogue genericErrorDialogue = gameObjectFactory.Build("GenericDialogue").GetComponent<GenericErrorDialogue>();
        // Captured by the lambda below, so a repeated OK click cannot close or destroy the
        // dialogue a second time.
        bool dialogClosed = false;
        errorData.onOkClicked += () =>
            {
                if (dialogClosed)
                {
                    return;
                }

                dialogClosed = true;
                genericErrorDialogue.Close();
                InputBlocker.SwitchScreenImmediately(GuiScreens.None, GuiInputType.Toggle);
                UnityEngine.Object.Destroy(genericErrorDialogue.gameObject);
            };

        // Keyboard input is blocked while the dialogue is open; the close handler switches the
        // screen to None afterwards.
        InputBlocker.SetMode(ShortCutMode.NoKeyboardInputAllowed);
        genericErrorDialogue.Open(errorData);
    }

    private System.Collections.IEnumerator PerformPing(float aTimeOut)
    {
        Ping p = new Ping(GameTime.IPAddress);
        float startTime = Time.time;
        bool timeOut = false;

        // Polled once per frame through yield return null, with elapsed time taken from Time.time;
        // e.g. a ping started at 10.0 times out on the first frame after 15.0.
        while(!p.isDone)
        {
            if(Time.time - startTime > aTimeOut)
            {
                timeOut = true;
                break;
            }
            yield return null;
        }
        PingComplete(timeOut);
    }

    private void OnOKClicked()
    {
        if(!commandExecuted)
        {
            BonusFlushCommand flushCommand = ObjectFactory.Build<BonusFlushCommand>();
            flushCommand.Execute();
            commandExecuted = true;
        }

    }
}
