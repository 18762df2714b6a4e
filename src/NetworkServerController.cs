/*
 * Starts and stops the server through Unity's legacy Network API and turns connection changes into
 * events on the network and room dispatchers.
 */
using UnityEngine;

internal sealed class NetworkServerController : IConnectionStatusHandlerServer, INetworkConnectionServer {
    ICommandDispatcher networkEvents;
    EventDispatcher roomEvents;
    public NetworkServerController(ICommandDispatcher networkEventDispatcher, EventDispatcher roomEventDispatcher) {
        networkEvents = networkEventDispatcher;
        roomEvents = roomEventDispatcher;
    }
    public void StartServer(int connections, int listenPort, bool useNat) {
        // Starting is skipped unless the peer is fully disconnected, so a second call while
        // running or connecting does nothing.
        if (Network.peerType != NetworkPeerType.Disconnected) {
            return;
        }
        Utility.Console.Log(StringResolver.ResolveString(85271708));
        // Security is initialised before the server starts so that it applies to incoming
        // connections.
        Network.InitializeSecurity();
        Network.InitializeServer(connections, listenPort, useNat);
        networkEvents.Dispatch<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnServerStarted);
    }
    public void StopServer() {
        Utility.Console.Log(StringResolver.ResolveString(85271686));
        Network.Disconnect();
        networkEvents.Dispatch<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnServerStopped);
    }
    /// <summary>
    /// A joining player first triggers a general network event, then receives a room-connected
    /// message addressed to that player's id.
    /// </summary>
    public void OnPlayerConnected(int playerId) {
        networkEvents.Dispatch<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnPlayerConnectedToServer);
        roomEvents.SendToClient(NetworkEvents.NetworkEvent.OnConnectedToRoom, playerId, new EnemySpottedEvent(playerId));
    }
    public void OnPlayerDisconnected(int playerId) {
        // The id of the disconnected player travels in the event arguments.
        networkEvents.Dispatch<NetworkEvents.NetworkEvent>(NetworkEvents.NetworkEvent.OnPlayerDisconnectedFromServer, new ValueChangedEventArgs(playerId));
    }
}
