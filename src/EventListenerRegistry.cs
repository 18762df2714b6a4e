/// <summary>
/// Registers and unregisters event-handler views on a dispatcher built over the game server
/// connection, and can build a listener from a callback through the settings store before
/// registering it.
/// </summary>
internal sealed class EventListenerRegistry : EventDispatcherBase, MessageSource, MessageBus
{
    readonly ISettingsStore settingsStore;

    public EventListenerRegistry(ISettingsStore settingsStore) : base(GameServerConnection.GetInstance().GetConnection())
    {
        this.settingsStore = settingsStore;
    }

    public TListener Subscribe<TListener, T>(System.Action<T> callback) where TListener : ICallbackListener<T>
    {
        TListener listener = this.settingsStore.Create<TListener, T>(callback);

        // The listener must be an IEntityView for this cast; AddListener then passes it on as a
        // PhotonEventHandlerBase, or as null if it is not one.
        this.AddListener((IEntityView)listener);

        return listener;
    }

    public void RemoveListener(IEntityView view)
    {
        this.UnregisterEvent(view as PhotonEventHandlerBase);
    }

    public void AddListener(IEntityView view)
    {
        this.RegisterEvent(view as PhotonEventHandlerBase);
    }

    internal void ProcessPendingListeners()
    {
        this.ClearAndDetach();
    }
}
