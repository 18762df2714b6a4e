/*
 * Sends network events and binds commands to them: payloads go to one peer, listed players, one
 * client or everyone, or as raw bytes to a generic target, optionally tagged with a NetworkViewID;
 * and takes in the events that arrive from peers.
 */
using NetworkEvents;
using Svelto.Command;

internal interface EventDispatcher
{
    void RegisterCommand(NetworkEvent networkEvent, ICommand command);
    /// <summary>
    /// The generic overload limits T to SerializableData subtypes, binding the command together
    /// with that payload type.
    /// </summary>
    void RegisterCommand<T>(NetworkEvent networkEvent, ICommand command) where T : SerializableData;
    void SendToPeer(NetworkEvent networkEvent, int peerId, SerializableData data);
    void SendToPlayers(NetworkEvent networkEvent, int[] playerIds, SerializableData data);
    void Broadcast(NetworkEvent networkEvent, SerializableData data);
    void SendToClient(NetworkEvent networkEvent, int clientId, SerializableData data);
    void SendData<T>(NetworkEvent networkEvent, T target, byte[] data);
    void SendData<T>(NetworkEvent networkEvent, T target, byte[] data, UnityEngine.NetworkViewID viewId);
    /// <summary>
    /// An event arriving from a peer, with its payload's bytes.
    /// </summary>
    void NetworkMessageReceived<T>(NetworkEvent networkEvent, T sender, byte[] data);
    void NetworkMessageReceived<T>(NetworkEvent networkEvent, T sender, byte[] data, UnityEngine.NetworkViewID viewId);
}
