/*
 * Asks the network event handler for a respawn point by sending RequestRespawnPoint with empty
 * serializable data.
 */
using Svelto.Command;

internal sealed class RespawnCommand : ICommand {
    [Svelto.IoC.Inject]
    internal INetworkEventHandler networkEventHandler { private get; set; }
    public void Execute() {
        networkEventHandler.Handle(NetworkEvents.NetworkEvent.RequestRespawnPoint, new SerializableData());
    }
}
