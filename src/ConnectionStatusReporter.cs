internal class ConnectionStatusReporter : IConnectionStatusHandlerClient, INetworkConnectionClient
{
	ICommandDispatcher eventData;
	EventDispatcher eventProvider;

	public ConnectionStatusReporter(ICommandDispatcher eventData, EventDispatcher eventProvider)
	{
		this.eventData = eventData;
		this.eventProvider = eventProvider;
	}

	public void Connect(string host, int port)
	{
		eventData.__n09e938dffd68209fa7325d22(NetworkEvents.NetworkEvent.OnConnectingToServer);
		eventData.__n09e938dffd68209fa7325d22(NetworkEvents.NetworkEvent.OnConnectingToRoom);
		Utility.Console.Log(StringResolver.ResolveString(85271662));

		NotifyConnectedToServer();

		EnemySpottedEvent msg = new EnemySpottedEvent(255);
		eventProvider.SendToClient(NetworkEvents.NetworkEvent.OnConnectedToRoom, 255, msg);
	}

	public void Disconnect()
	{
		OnDisconnected();
	}

	public void NotifyConnectedToServer()
	{
		eventData.__n09e938dffd68209fa7325d22(NetworkEvents.NetworkEvent.OnConnectedToServer);
		Utility.Console.Log(StringResolver.ResolveString(85271570));
	}

	public void OnConnectionFailed(string message)
	{
		eventData.__n09e938dffd68209fa7325d22(NetworkEvents.NetworkEvent.OnFailedToConnectToServer, message);
		Utility.Console.Log(StringResolver.ResolveString(85271608));
	}

	public void OnConnectionLost()
	{
		eventData.__n09e938dffd68209fa7325d22(NetworkEvents.NetworkEvent.OnConnectionLost);
		Utility.Console.Log(StringResolver.ResolveString(85271584));
	}

	public void OnDisconnected()
	{
		eventData.__n09e938dffd68209fa7325d22(NetworkEvents.NetworkEvent.OnDisconnectedFromServer);
		Utility.Console.Log(StringResolver.ResolveString(85271754));
	}
}
