/// <summary>
/// Connects a server-side event router to a command dispatcher. BindCommand maps each network event
/// to a command and records the message type to build for it. DispatchEvent and DispatchViewEvent
/// build that type from the incoming bytes, stamp the sender's id from ModelProvider as SequenceId,
/// and dispatch the command. The send methods serialize a message once and route it to one player,
/// several players, everyone, or everyone but one. Per-player sends are dropped when the player has
/// no live connection.
/// </summary>
internal class NetworkEventBridge : EventDispatcher
{
	CommandDispatcher commandDispatcher;
	EventRouterServerUnity eventRouter;
	readonly System.Collections.Generic.Dictionary<NetworkEvents.NetworkEvent, System.Type> messageTypes = new System.Collections.Generic.Dictionary<NetworkEvents.NetworkEvent, System.Type>();

	[Svelto.IoC.Inject]
	public IdRegistry ModelProvider { private get; set; }

	public NetworkEventBridge() :base()
	{
		commandDispatcher = new CommandDispatcher();
		eventRouter = aew.nbc().nba<EventRouterServerUnity>();
		eventRouter.aemb(this);
	}

	#region Command binding
	public void BindCommand(NetworkEvents.NetworkEvent networkEvent, Svelto.Command.ICommand command)
	{
		commandDispatcher.Register(networkEvent, command);
		// The untyped binding records object only for a new event, so it keeps any type an earlier
		// generic binding set; DispatchEvent then dispatches that event without a payload.
		if (!messageTypes.ContainsKey(networkEvent))
		{
			messageTypes.Add(networkEvent, typeof(object));
		}
	}
	
	public void BindCommand<T>(NetworkEvents.NetworkEvent networkEvent, Svelto.Command.ICommand command)
        where T : SerializableData
	{
		commandDispatcher.Register(networkEvent, command);
		// The generic binding always wins, replacing any earlier untyped or typed entry.
		if (messageTypes.ContainsKey(networkEvent))
		{
			messageTypes[networkEvent] = typeof(T);
		}
		else
		{
			messageTypes.Add(networkEvent, typeof(T));
		}
	}
	#endregion

	#region Sending to players
	public void SendToPlayer(NetworkEvents.NetworkEvent networkEvent, int target, SerializableData message)
	{
        byte[] bytes = message.Serialize();
		SendToPlayer(networkEvent, target, bytes);
	}

	public void SendToPlayer(NetworkEvents.NetworkEvent networkEvent, int target, NetworkViewMessage message)
	{
        byte[] bytes = message.Serialize();
		SendToPlayer(networkEvent, target, bytes);
	}
	
	public void SendToPlayers(NetworkEvents.NetworkEvent networkEvent, int[] targets, SerializableData message)
	{
        // Serializes once and reuses the same bytes for every target.
        byte[] bytes = message.Serialize();
		for (int i = 0; i < targets.Length; ++i)
		{
			SendToPlayer(networkEvent, targets[i], bytes);
		}
	}

	public void SendToPlayers(NetworkEvents.NetworkEvent networkEvent, int[] targets, NetworkViewMessage message)
	{
        byte[] bytes = message.Serialize();
		for (int i = 0; i < targets.Length; ++i)
		{
			SendToPlayer(networkEvent, targets[i], bytes);
		}
	}
	#endregion

	#region Broadcasting
	public void BroadcastToAll(NetworkEvents.NetworkEvent networkEvent, SerializableData message)
	{
        byte[] bytes = message.Serialize();
		eventRouter.BroadcastRemoteEventToAllPlayers(networkEvent, bytes);
	}

	public void BroadcastToAll(NetworkEvents.NetworkEvent networkEvent, NetworkViewMessage message)
	{
        byte[] bytes = message.Serialize();
		// The view variant also passes the message's ViewId to the router.
		eventRouter.BroadcastRemoteEventToAllPlayers(networkEvent, bytes, message.ViewId);
	}
	#endregion

    #region Sending to others
    public void SendToOthers(NetworkEvents.NetworkEvent networkEvent, int excludedPlayer, SerializableData message)
    {
        byte[] bytes = message.Serialize();
        // Ids come from ModelProvider and not from the live connection list; ids without a
        // connection are dropped in SendToPlayer.
        System.Collections.ObjectModel.ReadOnlyCollection<global::System.Int32> connectedPlayerIds = ModelProvider.GetAllIds();
        foreach (System.Int32 playerId in connectedPlayerIds)
        {
            if (playerId != excludedPlayer)
            {
                SendToPlayer(networkEvent, playerId, bytes);
            }
        }
    }
    #endregion
	
	#region Receiving
	public void DispatchEvent<T>(NetworkEvents.NetworkEvent networkEvent, T endpointId, byte[] mData)
	{
		// Events with no binding are ignored.
		if (messageTypes.ContainsKey(networkEvent))
		{
            if (typeof(SerializableData).IsAssignableFrom(messageTypes[networkEvent]))
            {
				// Activator passes mData as the only constructor argument, so the bound type needs
				// a constructor taking a byte array; without one Activator throws
				// MissingMethodException.
				SerializableData message = System.Activator.CreateInstance(messageTypes[networkEvent], mData) as SerializableData;
                message.SequenceId = ModelProvider.GetId<T>(endpointId);
				
				commandDispatcher.Dispatch(networkEvent, message);
			}
			else
            {
				// A binding that is not SerializableData dispatches with no message and ignores
				// mData.
				commandDispatcher.Dispatch(networkEvent);
			}
		}
	}

	public void DispatchViewEvent<T>(NetworkEvents.NetworkEvent networkEvent, T endpointId, byte[] mData, UnityEngine.NetworkViewID viewId)
	{
		if (messageTypes.ContainsKey(networkEvent))
		{
            NetworkViewMessage message = System.Activator.CreateInstance(messageTypes[networkEvent], mData) as NetworkViewMessage;
            message.ViewId = viewId;
            message.SequenceId = ModelProvider.GetId<T>(endpointId);

			commandDispatcher.Dispatch(networkEvent, message);
		}
	}
	#endregion

	void SendToPlayer(NetworkEvents.NetworkEvent networkEvent, int target, byte[] bytes)
	{
		UnityEngine.NetworkPlayer endpoint = ModelProvider.GetObject<UnityEngine.NetworkPlayer>(target);
		// Scans the current connections for a matching guid and sends at most once; a player with
		// no matching connection gets nothing and no error is raised.
		for (int j = 0; j < UnityEngine.Network.connections.Length; ++j)
		{
			if (UnityEngine.Network.connections[j].guid == endpoint.guid)
			{
				eventRouter.SendRemoteEventToPlayer(networkEvent, endpoint, bytes);
				break;
			}
		}
	}
}
