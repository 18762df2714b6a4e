/*
 * The client's connection to the game server over the engine's networking: connecting and
 * disconnecting, each announced on the connection's event dispatcher.
 */
using NetworkEvents;
using UnityEngine;

internal sealed class NetworkConnectionAdapter : INetworkConnectionClient
{
    readonly ICommandDispatcher _events;

    public NetworkConnectionAdapter(ICommandDispatcher events)
    {
        _events = events;
    }

    public void Connect(string host, int port)
    {
        _events.Dispatch(NetworkEvent.OnConnectingToServer);
        Network.Connect(host, port);
    }

    public void Disconnect()
    {
        _events.Dispatch(NetworkEvent.OnDisconnectingFromServer);
        Network.Disconnect();
    }
}
