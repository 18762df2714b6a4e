/*
 * Contract that pairs network events with commands to dispatch and handles incoming payloads given
 * as serializable data or network view messages.
 */
using NetworkEvents;
using Svelto.Command;

internal interface INetworkEventHandler {
    void Dispatch(NetworkEvent networkEvent, ICommand command);
    void Dispatch<T>(NetworkEvent networkEvent, ICommand command)
        where T: SerializableData;
    void Handle(NetworkEvent networkEvent, SerializableData data);
    void Handle(NetworkEvent networkEvent, NetworkViewMessage message);
    /// <summary>
    /// This overload carries a typed sender with the raw bytes.
    /// </summary>
    void Dispatch<T>(NetworkEvent networkEvent, T sender, byte[] data);
}
