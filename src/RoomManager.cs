/*
 * Manages multiplayer rooms through one shared RoomManager. JoinRoom asks the server for a user
 * limit and lists the rooms of the mothership room type. It picks one with the right variant and
 * free space, or else builds a fresh ID, and caches the result until ResetCachedRoom. Connect and
 * Disconnect keep one RoomConnection per room ID. Each RoomConnection tracks a connect attempt and
 * a pending close with two flags, so close and lookup requests wait for the attempt to finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayerIOClient;

internal sealed class RoomManager
{
	/// <summary>
	/// Maps each session kind to its room type name; both simulation kinds share one name.
	/// </summary>
	private static Dictionary<SessionKind, string> _roomTypes;
	private static RoomManager _instance;
	private string _cachedRoomId;
	private Dictionary<string, RoomConnection> _connections = new Dictionary<string, RoomConnection>();

	static RoomManager()
	{
		Dictionary<SessionKind, string> roomTypes = new Dictionary<SessionKind, string>();
		roomTypes.Add(SessionKind.Mothership, StringResolver.ResolveString(85267712));
		roomTypes.Add(SessionKind.Simulation, StringResolver.ResolveString(85267765));
		roomTypes.Add(SessionKind.SimulationTeam, StringResolver.ResolveString(85267765));
		roomTypes.Add(SessionKind.Platoon, StringResolver.ResolveString(85267934));
		roomTypes.Add(SessionKind.Friend, StringResolver.ResolveString(85267916));
		_roomTypes = roomTypes;
	}

	public static RoomManager Instance()
	{
		if (_instance == null)
		{
			CreateInstance();
		}
		return _instance;
	}

	private static void CreateInstance()
	{
		_instance = new RoomManager();
	}

	internal void ResetCachedRoom()
	{
		_cachedRoomId = null;
	}

	internal void JoinRoom(string baseRoomId, string roomVariant, Callback<string> callback)
	{
		// A cached ID skips the whole server round trip and is passed to the callback at once.
		if (_cachedRoomId == null)
		{
			PlayerIOSession.GetInstance().RunWithClient(client => OnClientReady(client, baseRoomId, roomVariant, callback));
		}
		else
		{
			callback(_cachedRoomId);
		}
	}

	private void OnClientReady(Client client, string baseRoomId, string roomVariant, Callback<string> callback)
	{
		PlayerIOSession session = PlayerIOSession.GetInstance();
		session.EnsureConnection(router => SendSessionMessage(router, client, baseRoomId, roomVariant, callback), (error, handled) => { });
	}

	private void SendSessionMessage(PlayerIoMessageRouter router, Client client, string baseRoomId, string roomVariant, Callback<string> callback)
	{
		try
		{
			// Each request carries a fresh GUID. The reply handler is registered under the
			// request's own message type, so the reply starts the room listing.
			Message request = Message.Create(StringResolver.ResolveString(85269140), Guid.NewGuid().ToString());
			router.RegisterHandlers(new string[] { request.Type }, (sender, reply) => RequestRoomList(reply, client, baseRoomId, roomVariant, callback));
			router.SendWithCallback(request, error => { });
		}
		catch
		{
		}
	}

	private void RequestRoomList(Message reply, Client client, string baseRoomId, string roomVariant, Callback<string> callback)
	{
		// The first int of the reply is the most users a room may hold before FindAvailableRoom
		// skips it.
		int maxUsers = reply.GetInt(0u);
		// Lists rooms of the mothership room type. A listing error is only logged, so the callback
		// is not called on that path.
		client.Multiplayer.ListRooms(_roomTypes[SessionKind.Mothership], null, 0, 0,
			rooms => ChooseRoom(baseRoomId, roomVariant, rooms, maxUsers, callback),
			error => Utility.Console.LogError(StringResolver.ResolveString(85269172) + error.ToString()));
	}

	private void ChooseRoom(string baseRoomId, string roomVariant, RoomInfo[] rooms, int maxUsers, Callback<string> callback)
	{
		string roomId = FindAvailableRoom(roomVariant, rooms, maxUsers);
		// FindAvailableRoom returns an empty string when no room fits, and that is the signal to
		// build a new ID.
		if (roomId.Length == 0)
		{
			roomId = CreateUniqueRoomId(baseRoomId, roomVariant, rooms);
		}
		_cachedRoomId = roomId;
		callback(roomId);
	}

	/// <summary>
	/// Takes the first room whose variant entry in RoomData equals roomVariant, whose ID contains
	/// the variant, and which has fewer online users than maxUsers. A matching variant with a
	/// foreign ID is reported as an error and skipped.
	/// </summary>
	private static string FindAvailableRoom(string roomVariant, RoomInfo[] rooms, int maxUsers)
	{
		string result = string.Empty;
		foreach (RoomInfo room in rooms)
		{
			if (room.RoomData[StringResolver.ResolveString(85267954)] != roomVariant)
			{
				continue;
			}
			if (!room.Id.Contains(roomVariant))
			{
				ErrorReporter.ReportError(StringResolver.ResolveString(85267937), room.Id, string.Empty, null);
			}
			else if (room.OnlineUsers < maxUsers)
			{
				result = room.Id;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Joins baseRoomId, a separator, roomVariant, the separator and a counter starting at 0; if
	/// the ID ending in 0 is listed, the one ending in 1 is tried, and so on.
	/// </summary>
	private string CreateUniqueRoomId(string baseRoomId, string roomVariant, RoomInfo[] rooms)
	{
		string roomId = string.Empty;
		int index = 0;
		bool taken;
		do
		{
			taken = false;
			roomId = baseRoomId + StringResolver.ResolveString(85325951) + roomVariant + StringResolver.ResolveString(85325951) + index.ToString();
			foreach (RoomInfo room in rooms)
			{
				if (room.Id == roomId)
				{
					taken = true;
				}
			}
			index++;
		}
		while (taken);
		return roomId;
	}

	private static Dictionary<string, string> CreateRoomData(string roomVariant)
	{
		Dictionary<string, string> roomData = new Dictionary<string, string>();
		roomData.Add(StringResolver.ResolveString(85267954), roomVariant);
		return roomData;
	}

	internal void Connect(string roomId, SessionKind kind, string roomVariant, Action<ConnectionWrapper> onSuccess, Action<Exception> onError)
	{
		// A room ID seen for the first time gets a new RoomConnection, stored before it connects.
		// A second Connect during the attempt then waits on that same object through
		// GetConnection, and a failed attempt removes the entry so that a later Connect starts
		// over.
		RoomConnection room = GetRoom(roomId);
		if (room == null)
		{
			Utility.Console.Log(StringResolver.ResolveString(85267853) + roomId + StringResolver.ResolveString(85320669));
			room = new RoomConnection(roomId, kind, roomVariant);
			_connections.Add(roomId, room);
			room.Connect(onSuccess, error =>
			{
				_connections.Remove(room.RoomId);
				onError(error);
			});
		}
		else
		{
			room.GetConnection(onSuccess, onError);
		}
	}

	internal void Disconnect(string roomId)
	{
		RoomConnection room = GetRoom(roomId);
		if (room != null)
		{
			Utility.Console.Log(StringResolver.ResolveString(85267886) + roomId + StringResolver.ResolveString(85320669));
			// The entry is removed at once, while the actual disconnect waits inside Close for any
			// running connect attempt.
			_connections.Remove(room.RoomId);
			room.Close();
		}
		else
		{
			Utility.Console.LogError(StringResolver.ResolveString(85267528) + roomId + StringResolver.ResolveString(85267573));
		}
	}

	private RoomConnection GetRoom(string roomId)
	{
		if (_connections.ContainsKey(roomId))
		{
			return _connections[roomId];
		}
		return null;
	}

	private void RemoveRoom(RoomConnection room)
	{
		_connections.Remove(room.RoomId);
	}

	/// <summary>
	/// Holds one room's connection. _isConnecting is true while CreateJoinRoom runs, and _isClosing
	/// records a close requested during or after the attempt.
	/// </summary>
	private sealed class RoomConnection
	{
		public string RoomId;
		private SessionKind _kind;
		private bool _isConnecting;
		private bool _isClosing;
		private Connection _connection;
		private Dictionary<string, string> _roomData = new Dictionary<string, string>();

		public RoomConnection(string roomId, SessionKind kind, string roomVariant)
		{
			RoomId = roomId;
			_kind = kind;
			_roomData = CreateRoomData(roomVariant);
			_isConnecting = false;
			_isClosing = false;
		}

		public void Connect(Action<ConnectionWrapper> onSuccess, Action<Exception> onError)
		{
			PlayerIOSession.GetInstance().RunWithClient(client => CreateRoomOnClient(client, onSuccess, onError));
		}

		private void CreateRoomOnClient(Client client, Action<ConnectionWrapper> onSuccess, Action<Exception> onError)
		{
			// No attempt is made while the maintenance dialog reports it is handled or while the
			// session reports itself available; in either case no callback is called.
			if (MaintenanceDialogController.GetInstance().IsHandled())
			{
				return;
			}
			if (PlayerIOSession.GetInstance().isAvailable)
			{
				return;
			}
			_isConnecting = true;
			client.Multiplayer.CreateJoinRoom(RoomId, _roomTypes[_kind], true, _roomData, null,
				connection => OnConnected(connection, client, onSuccess, onError),
				error => ReportFailure(onError, error, RoomId, client));
		}

		private void OnConnected(Connection connection, Client client, Action<ConnectionWrapper> onSuccess, Action<Exception> onError)
		{
			if (_connection != null)
			{
				_connection.OnDisconnect -= OnDisconnected;
			}
			if (!connection.Connected)
			{
				ReportFailure(onError, new Exception(StringResolver.ResolveString(85284297)), RoomId, client);
				return;
			}
			MaintenanceDialogController.GetInstance().Subscribe(connection);
			// If Close was called while connecting, the new connection is dropped straight away
			// and the close flag is cleared instead of reporting success.
			if (!_isClosing)
			{
				_connection = connection;
				connection.AddOnDisconnect(OnDisconnected);
				onSuccess(new ConnectionWrapper(connection));
			}
			else
			{
				_isClosing = false;
				connection.Disconnect();
			}
			_isConnecting = false;
		}

		private void ReportFailure(Action<Exception> onError, Exception error, string roomId, Client client)
		{
			// Runs on the main thread. It reports the room ID and error, calls onError, and only
			// then clears _isConnecting, which releases any waiting WaitWhileBusy.
			MainThreadCaller.Instance.PushAction(() =>
			{
				Dictionary<string, string> details = new Dictionary<string, string>();
				details.Add(StringResolver.ResolveString(85283896), roomId);
				details.Add(StringResolver.ResolveString(85306172), error.ToString());
				ErrorReporter.ReportError(StringResolver.ResolveString(85283883), client.ConnectUserId, null, details);
				Utility.Console.Log(error.ToString());
				onError(error);
				_isConnecting = false;
			});
		}

		private void OnDisconnected(object sender, string reason)
		{
			// Resets all state and removes this room from the shared manager, so the next Connect
			// for the ID creates a fresh RoomConnection.
			_connection = null;
			_isConnecting = false;
			_isClosing = false;
			RoomManager.Instance().RemoveRoom(this);
			Utility.Console.LogWarning(StringResolver.ResolveString(85267810) + reason);
		}

		public void Close()
		{
			if (!_isClosing)
			{
				_isClosing = true;
				TaskRunner.Instance.Run(WaitWhileBusy(DisconnectIfClosing), true);
			}
		}

		public void GetConnection(Action<ConnectionWrapper> onSuccess, Action<Exception> onError)
		{
			// Waits for a connect attempt to finish, then passes on the live connection or an
			// error; while a close is pending, neither callback is called.
			TaskRunner.Instance.Run(WaitWhileBusy(() =>
			{
				if (!_isClosing)
				{
					if (IsConnected())
					{
						onSuccess(new ConnectionWrapper(_connection));
					}
					else
					{
						onError(new Exception(StringResolver.ResolveString(85267779)));
					}
				}
			}), true);
		}

		public bool IsConnected()
		{
			return _connection != null && _connection.Connected;
		}

		/// <summary>
		/// Yields each step until no connect attempt is running, then runs the action once.
		/// </summary>
		private IEnumerator WaitWhileBusy(Action action)
		{
			while (_isConnecting)
			{
				yield return null;
			}
			action();
		}

		private void DisconnectIfClosing()
		{
			if (_isClosing && IsConnected())
			{
				_connection.Disconnect();
			}
		}
	}
}
