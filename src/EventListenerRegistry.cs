internal sealed class EventListenerRegistry : EventDispatcherBase, MessageSource, MessageBus
{
    readonly ISettingsStore settingsStore;

    public EventListenerRegistry(ISettingsStore settingsStore) : base(GameServerConnection.GetInstance().GetConnection())
    {
        this.settingsStore = settingsStore;
    }

    public TListener AddListener<TListener, T>(System.Action<T> callback) where TListener : ICallbackListener<T>
    {
        TListener listener = this.settingsStore.CreateListener<TListener, T>(callback);

        this.RegisterListener((IEntityView)listener);

        return listener;
    }

    public void RemoveListener(IEntityView view)
    {
        this.UnregisterEvent(view as PhotonEventHandlerBase);
    }

    void RegisterListener(IEntityView view)
    {
        this.RegisterEvent(view as PhotonEventHandlerBase);
    }

    internal void ProcessPendingListeners()
    {
        this.ClearAndDetach();
    }
}
