/*
 * Hears the engine's messages about the connection to the game server and passes a failed
 * connection, a lost connection and a disconnection on to the connection status handler.
 */
using UnityEngine;

public sealed class NetworkConnectionEventHandlerUnityClient : MonoBehaviour
{
    public IConnectionStatusHandlerClient connectionStatusHandler;

    void OnFailedToConnect(NetworkConnectionError error)
    {
        connectionStatusHandler.OnConnectionFailed(error.ToString());
    }

    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        if (info == NetworkDisconnection.LostConnection)
        {
            connectionStatusHandler.OnConnectionLost();
        }
        else
        {
            connectionStatusHandler.OnDisconnected();
        }
    }
}
