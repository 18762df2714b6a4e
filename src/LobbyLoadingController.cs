using System;
using UnityEngine;

internal class LobbyLoadingController : ComponentBase2, ICallbackSource, Svelto.Context.IWaitForFrameworkDestruction, Svelto.Context.IWaitForFrameworkInitialization
{
    public static GameObject LobbyRoot;

    private LobbyProgressBar _progressBar;
    private bool _isMachineStoreLoaded;
    private bool _isMachineModelInitialized;
    private Action _onLobbyReady;
    private Action _onClose;
    private LobbyStartTimer _lobbyModel;
    private ICursorMode _cursorMode;
    private GuiScreenController _shortCutService;
    private ChatController _inputBlocker;
    private MachineStore _lobbyEventSource;
    private Svelto.IoC.IContainer _container;
    private Svelto.Factories.IGameObjectFactory _objectFactory;
    private GuiScreenController _guiService;
    private ICommandFactory _sceneBuilder;
    private MachineModelLoader _screenEvents;

    public LobbyLoadingController()
    {
        _onLobbyReady = () => { };
        _onClose = () => { };
    }

    public void AddCloseCallback(Action callback)
    {
        _onClose += callback;
    }

    public void RemoveCloseCallback(Action callback)
    {
        _onClose -= callback;
    }

    [Svelto.IoC.Inject]
    public LobbyStartTimer LobbyModel
    {
        private get {
            return _lobbyModel;
        }
        set {
            _lobbyModel = value;
        }
    }

    [Svelto.IoC.Inject]
    public ICursorMode CursorMode
    {
        private get {
            return _cursorMode;
        }
        set {
            _cursorMode = value;
        }
    }

    [Svelto.IoC.Inject]
    public GuiScreenController ShortCutService
    {
        private get {
            return _shortCutService;
        }
        set {
            _shortCutService = value;
        }
    }

    [Svelto.IoC.Inject]
    public ChatController InputBlocker
    {
        private get {
            return _inputBlocker;
        }
        set {
            _inputBlocker = value;
        }
    }

    [Svelto.IoC.Inject]
    public MachineStore LobbyEventSource
    {
        private get {
            return _lobbyEventSource;
        }
        set {
            _lobbyEventSource = value;
        }
    }

    [Svelto.IoC.Inject]
    public Svelto.IoC.IContainer Container
    {
        private get {
            return _container;
        }
        set {
            _container = value;
        }
    }

    [Svelto.IoC.Inject]
    public Svelto.Factories.IGameObjectFactory ObjectFactory
    {
        get {
            return _objectFactory;
        }
        set {
            _objectFactory = value;
        }
    }

    [Svelto.IoC.Inject]
    public GuiScreenController GuiService
    {
        private get {
            return _guiService;
        }
        set {
            _guiService = value;
        }
    }

    [Svelto.IoC.Inject]
    public ICommandFactory SceneBuilder
    {
        private get {
            return _sceneBuilder;
        }
        set {
            _sceneBuilder = value;
        }
    }

    [Svelto.IoC.Inject]
    public MachineModelLoader ScreenEvents
    {
        private get {
            return _screenEvents;
        }
        set {
            _screenEvents = value;
        }
    }

    public void StartService(Action callback)
    {
        _onLobbyReady = callback;
    }

    public void OnDependenciesInjected()
    {
        LobbyEventSource.AddCompletedListener(new Action(OnMachineStoreLoaded));
        if (GameModeRules.IsStandardMode(AppFlags.GetGameMode()))
        {
            ScreenEvents.AddInitializedCallback(new Action(OnMachineModelInitialized));
        }
        InitializeProgressBar();
    }

    public void OnFrameworkInitialized()
    {
        TaskRunner.Instance.Run(LobbyFlow(), true);
    }

    public void OnFrameworkDestroyed()
    {
        _onLobbyReady = () => { };
        LobbyEventSource.RemoveCompletedListener(new Action(OnMachineStoreLoaded));
        DestroyLobbyRoot();
    }

    private void OnMachineModelInitialized()
    {
        _isMachineModelInitialized = true;
    }

    private void OnMachineStoreLoaded()
    {
        _isMachineStoreLoaded = true;
    }

    private System.Collections.IEnumerator LobbyFlow()
    {
        ShortCutService.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);
        CursorMode.PushFreeMode();
        InputBlocker.SetChatVisible(false);
        LobbyPlayerListView playerListView = LobbyRoot.GetComponent<LobbyPlayerListView>();
        Container.Inject<LobbyPlayerListView>(playerListView);

        while (!IsReadyToStart(playerListView))
        {
            yield return null;
        }

        _progressBar.SetFull();
        DestroyLobbyRoot();
        CursorMode.PushNoKeyInputMode();
        BuildLobbyRoot();
        ShortCutService.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);
        InputBlocker.SetChatVisible(true);
        _onLobbyReady.Invoke();
        _onLobbyReady = () => { };

        while (!LobbyModel.IsClosed())
        {
            yield return null;
        }

        CursorMode.PopFreeMode();
        CursorMode.PopFreeMode();
        ShortCutService.SetShortCutMode(ShortCutMode.AllShortCuts);
        if (AppFlags.GetGameMode() == GameModeType.Challenge)
        {
            BuildChallengeScreen();
        }
        _onClose.Invoke();
    }

    private bool IsReadyToStart(LobbyPlayerListView playerListView)
    {
        return _isMachineStoreLoaded && (!GameModeRules.IsStandardMode(AppFlags.GetGameMode()) || _isMachineModelInitialized) && playerListView.IsOpen();
    }

    private void InitializeProgressBar()
    {
        _progressBar = LobbyRoot.GetComponent<LobbyProgressBar>();
        Container.Inject<LobbyProgressBar>(_progressBar);
        _progressBar.FollowMachines(LobbyEventSource);
    }

    private void DestroyLobbyRoot()
    {
        UnityEngine.Object.Destroy(LobbyRoot);
    }

    public virtual void BuildLobbyRoot()
    {
        ObjectFactory.Build(StringResolver.ResolveString(85246103));
    }

    private void BuildChallengeScreen()
    {
        ObjectFactory.Build(StringResolver.ResolveString(85246085));
    }
}
