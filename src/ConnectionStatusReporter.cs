/// <summary>
/// Turns connection lifecycle calls into network events on a command dispatcher and writes a
/// console log line for each step. Connect dispatches the connecting events, then reports the
/// server connection through NotifyConnectedToServer, then sends a connected-to-room event to
/// client 255 through the event dispatcher. The failure, loss and disconnect handlers each dispatch
/// one event, and only the failure handler passes a message along.
/// </summary>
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
		eventData.Dispatch(NetworkEvents.NetworkEvent.OnConnectingToServer);
		eventData.Dispatch(NetworkEvents.NetworkEvent.OnConnectingToRoom);
		Utility.Console.Log(StringResolver.ResolveString(85271662));

		NotifyConnectedToServer();

		EnemySpottedEvent msg = new EnemySpottedEvent(255);
		eventProvider.SendToClient(NetworkEvents.NetworkEvent.OnConnectedToRoom, 255, msg);
	}

	public void Disconnect()
	{
		// Disconnect reports through the same path as a disconnect signalled from outside.
		OnDisconnected();
	}

	public void NotifyConnectedToServer()
	{
		eventData.Dispatch(NetworkEvents.NetworkEvent.OnConnectedToServer);
		Utility.Console.Log(StringResolver.ResolveString(85271570));
	}

	public void OnConnectionFailed(string message)
	{
		eventData.Dispatch(NetworkEvents.NetworkEvent.OnFailedToConnectToServer, message);
		Utility.Console.Log(StringResolver.ResolveString(85271608));
	}

	public void OnConnectionLost()
	{
		eventData.Dispatch(NetworkEvents.NetworkEvent.OnConnectionLost);
		Utility.Console.Log(StringResolver.ResolveString(85271584));
	}

	public void OnDisconnected()
	{
		eventData.Dispatch(NetworkEvents.NetworkEvent.OnDisconnectedFromServer);
		Utility.Console.Log(StringResolver.ResolveString(85271754));
	}
}
