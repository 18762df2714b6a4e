/*
 * Lazily created singleton whose inherited context field holds a WebServicesLobbyClient. Either
 * Connect or GetConnection builds that client on first use from the current PlayerIO user id.
 */
using System;
using UnityEngine;

internal sealed class GameServerConnection : PresenterBase
{
    private static GameServerConnection instance;

    private GameServerConnection()
    {
    }

    public static GameServerConnection GetInstance()
    {
        if (instance == null)
        {
            instance = new GameServerConnection();
        }
        return instance;
    }

    public void Connect(Action<OperationCallbackManager> a, Action<Exception> b)
    {
        if (context == null)
        {
            context = new WebServicesLobbyClient(PlayerIOSession.GetInstance().GetUserId());
        }
        context.JoinLobby(a, b);
    }

    public PhotonLobbyClient GetConnection()
    {
        if (context == null)
        {
            context = new WebServicesLobbyClient(PlayerIOSession.GetInstance().GetUserId());
        }
        WebServicesLobbyClient result;
        // Returns null when context holds an object of another type.
        if ((result = (context as WebServicesLobbyClient)) != null)
        {
            return result;
        }
        return null;
    }
}
