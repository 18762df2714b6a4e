using System;
using ExitGames.Client.Photon;

sealed class EventListenerBridge : EventDispatcherBase, MessageHub, MessageBus
{
    readonly IMapNavigator _event;

    public EventListenerBridge(IMapNavigator eventDispatcher)
        : base(GameServiceProxy.GetInstance().GetService())
    {
        _event = eventDispatcher;
    }

    public TListener RegisterEventCallback<TListener, T>(Action<T> method) where TListener : ICallbackListener<T>
    {
        TListener listener = _event.CreateListener<TListener, T>(method);
        AddListener((IEntityView)listener);

        return listener;
    }

    public TListener RegisterEventCallback<TListener, T1, T2>(Action<T1, T2> method) where TListener : ICallbackRegistrar<T1, T2>
    {
        TListener listener = _event.CreateListener<TListener, T1, T2>(method);
        AddListener((IEntityView)listener);

        return listener;
    }

    public void AddListener(IEntityView listener)
    {
        RegisterEvent(listener as PhotonEventHandlerBase);
    }

    public void RemoveListener(IEntityView listener)
    {
        UnregisterEvent(listener as PhotonEventHandlerBase);
    }

    public void AddSessionCallback(Action callback)
    {
        AddConnectHandler(callback);
    }

    internal bool IsConnected()
    {
        return IsClientConnected();
    }

    internal void Shutdown()
    {
        ClearAndDetach();
    }
}
