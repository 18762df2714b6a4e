/*
 * The client's place in the matchmaking lobby: JoinRoomForGameMode asks the room locator for the lobby room that
 * serves a game mode, hands its id on and moves the client into that room; GetRoomId is the id of the
 * room the client is in. Each time a room is joined, the room listeners get its connection.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;

internal sealed class LobbyNetwork
{
    static readonly string RoomType = StringResolver.ResolveString(85267765);

    static LobbyNetwork _instance;

    readonly List<Action<ConnectionWrapper>> _roomListeners = new List<Action<ConnectionWrapper>>();
    ConnectionWrapper _session;
    string _roomId;

    public static LobbyNetwork GetInstance()
    {
        if (_instance == null)
        {
            _instance = new LobbyNetwork();
        }
        return _instance;
    }

    public bool IsConnected()
    {
        return _session != null && _session.IsConnected();
    }

    public void AddRoomListener(Action<ConnectionWrapper> listener)
    {
        _roomListeners.Add(listener);
        if (_session != null)
        {
            listener(_session);
        }
    }

    public void RemoveRoomListener(Action<ConnectionWrapper> listener)
    {
        _roomListeners.Remove(listener);
    }

    public string GetRoomId()
    {
        return _roomId;
    }

    public void JoinRoomForGameMode(RoomLocator locator, GameModeType gameMode, Action<string> onRoomId)
    {
        PlayerIOSession.GetInstance().RunWithClient(client => locator.JoinRoomByMode(client, gameMode, RoomType, roomId =>
        {
            onRoomId(roomId);
            JoinRoom(client, roomId);
        }));
    }

    void JoinRoom(Client client, string roomId)
    {
        if (roomId == _roomId && IsConnected())
        {
            return;
        }
        client.Multiplayer.CreateJoinRoom(roomId, RoomType, true, null, null, connection => OnJoined(roomId, connection), error =>
        {
            Utility.Console.LogError(error.ToString());
        });
    }

    void OnJoined(string roomId, Connection connection)
    {
        if (_session != null)
        {
            _session.Leave();
        }
        _roomId = roomId;
        _session = new ConnectionWrapper(connection);
        Action<ConnectionWrapper>[] listeners = _roomListeners.ToArray();
        for (int i = 0; i < listeners.Length; i++)
        {
            listeners[i](_session);
        }
    }
}
