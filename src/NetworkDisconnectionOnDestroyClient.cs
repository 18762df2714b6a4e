/*
 * Closes the connection to the game server when the battle scene goes away.
 */
using UnityEngine;

public sealed class NetworkDisconnectionOnDestroyClient : MonoBehaviour
{
    public INetworkConnectionClient networkConnection;

    void OnDestroy()
    {
        if (networkConnection != null)
        {
            networkConnection.Disconnect();
        }
    }
}
