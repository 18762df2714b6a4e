/*
 * A lazily created singleton that watches a connection for one message type and reacts once. It
 * either passes the message's first string to a callback or shows a localized error dialog whose
 * button quits the application. Subscribe and SetCallback clear the handled flag, so each of them
 * re-arms a single response. Initialize must supply the factory and screen controller before the
 * dialog path runs.
 */
using System;
using PlayerIOClient;
using Svelto.Factories;

internal sealed class MaintenanceDialogController
{
    private static MaintenanceDialogController _instance;
    private IGameObjectFactory _gameObjectFactory;
    private GuiScreenController _guiScreenController;
    private MaintenanceDialog _dialog;
    private Action<string> _callback;
    private bool _useCallback;
    /// <summary>
    /// Set by the first matching message; later ones are ignored until Subscribe or SetCallback
    /// clears it.
    /// </summary>
    private bool _handled;

    private MaintenanceDialogController()
    {
    }

    public static MaintenanceDialogController GetInstance()
    {
        if (_instance == null)
        {
            CreateInstance();
        }
        return _instance;
    }

    private static void CreateInstance()
    {
        _instance = new MaintenanceDialogController();
    }

    private void SetHandled(bool handled)
    {
        _handled = handled;
    }

    public bool IsHandled()
    {
        return _handled;
    }

    public void Initialize(IGameObjectFactory gameObjectFactory, GuiScreenController guiScreenController)
    {
        _gameObjectFactory = gameObjectFactory;
        _guiScreenController = guiScreenController;
    }

    public void Subscribe(Connection connection)
    {
        SetHandled(false);
        // Removing OnMessage first keeps a repeated Subscribe from leaving an earlier registration
        // of it on the event.
        connection.OnMessage -= new MessageReceivedEventHandler(OnMessage);
        connection.AddOnMessage(new MessageReceivedEventHandler(OnMessage));
    }

    public void SetCallback(bool useCallback, Action<string> callback)
    {
        SetHandled(false);
        _useCallback = useCallback;
        _callback = callback;
    }

    private void OnMessage(object sender, Message message)
    {
        if (message.Type == StringResolver.ResolveString(85279634) && !IsHandled())
        {
            HandleMaintenance(message);
        }
    }

    private void HandleMaintenance(Message message)
    {
        // Set before anything is shown, so a matching message that arrives while it is displayed
        // is not handled again.
        SetHandled(true);
        Utility.Console.Log(StringResolver.ResolveString(85279620));
        string text = null;
        // A message with no fields leaves text null, and null is passed on as is.
        if (message.Count > 0)
        {
            text = message.GetString(0);
        }
        ShowMaintenance(text);
    }

    private void ShowMaintenance(string text)
    {
        if (_useCallback)
        {
            _callback(text);
        }
        else
        {
            string title = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85279655));
            string buttonText = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85313919));
            GenericErrorData errorData = new GenericErrorData(title, text, buttonText, QuitOnMaintenance);
            GenericErrorDialogue dialogue = _gameObjectFactory.Build(StringResolver.ResolveString(85312979)).GetComponent<GenericErrorDialogue>();
            dialogue.Open(errorData);
            _guiScreenController.SetDialogOpen(true);
        }
    }

    private static void QuitOnMaintenance()
    {
        Utility.Console.Log(StringResolver.ResolveString(85279308));
        ApplicationQuitter.QuitApplication();
    }
}
