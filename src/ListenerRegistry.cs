using System;

sealed class ListenerRegistry : EventDispatcherBase, IGodLevelSceneObservers, MessageBus
{
	readonly IScenesManager _scenesMan;

    public ListenerRegistry(IScenesManager sceneMan):base(GameServerConnection.GetInstance().GetConnection())
	{
        _scenesMan = sceneMan;
	}

	public TListener Subscribe<TListener, T>(Action<T> action) where TListener : ICallbackListener<T>
	{
        TListener ret = _scenesMan.CreateSceneListener<TListener, T>(action);

        OnConcreteListenerCreated((IEntityView)ret);
        return ret;
	}

	public void RemoveListener(IEntityView listener)
    {
        UnregisterEvent(listener as PhotonEventHandlerBase);
	}

	void OnConcreteListenerCreated(IEntityView listener)
	{
        RegisterEvent(listener as PhotonEventHandlerBase);
	}

	internal void ReleaseListeners()
	{
        ClearAndDetach();
	}
}
