/*
 * Adapts EventDispatcherBase to listener-style subscription. Listeners built by the injected
 * IMapNavigator are registered as Photon event handlers under their event code. The constructor
 * takes the client from GameServiceProxy and registers this bridge with it as a subscriber.
 */
using System;
using ExitGames.Client.Photon;

sealed class EventListenerBridge : EventDispatcherBase, MessageHub, MessageBus
{
    readonly IMapNavigator _event;

    public EventListenerBridge(IMapNavigator eventDispatcher)
        : base(GameServiceProxy.GetInstance().GetService())
    {
        _event = eventDispatcher;
        client.RegisterSubscriber(this);
    }

    public TListener Subscribe<TListener, T>(Action<T> method) where TListener : ICallbackListener<T>
    {
        // The listener is cast to IEntityView here and then to PhotonEventHandlerBase in
        // AddListener, so it must derive from that type to be registered.
        TListener listener = _event.Create<TListener, T>(method);
        AddListener((IEntityView)listener);

        return listener;
    }

    public TListener Subscribe<TListener, T1, T2>(Action<T1, T2> method) where TListener : ICallbackRegistrar<T1, T2>
    {
        TListener listener = _event.Create<TListener, T1, T2>(method);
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

    public void AddConnectionListener(Action callback)
    {
        AddConnectHandler(callback);
    }

    public bool IsConnected()
    {
        return IsClientConnected();
    }

    public void Disconnect()
    {
        ClearAndDetach();
    }
}
