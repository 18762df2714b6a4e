/*
 * Creates event listeners through an injected registrar and registers them with the dispatcher
 * base, which is bound to the game server connection.
 */
using System;

sealed class ListenerRegistry : EventDispatcherBase, ViewFactory, MessageBus
{
	readonly IHandlerRegistrar _scenesMan;

    public ListenerRegistry(IHandlerRegistrar sceneMan):base(GameServerConnection.GetInstance().GetConnection())
	{
        _scenesMan = sceneMan;
	}

	public TListener Subscribe<TListener, T>(Action<T> action) where TListener : ICallbackListener<T>
	{
        // The registrar builds the listener. It is then registered before being returned, so
        // callers receive a listener that is already active.
        TListener ret = _scenesMan.Create<TListener, T>(action);

        AddListener((IEntityView)ret);
        return ret;
	}

	public void RemoveListener(IEntityView listener)
    {
        // Listeners are cast with 'as', so a view that is not a PhotonEventHandlerBase is passed
        // on as null.
        UnregisterEvent(listener as PhotonEventHandlerBase);
	}

	public void AddListener(IEntityView listener)
	{
        RegisterEvent(listener as PhotonEventHandlerBase);
	}

	internal void ReleaseListeners()
	{
        ClearAndDetach();
	}
}
