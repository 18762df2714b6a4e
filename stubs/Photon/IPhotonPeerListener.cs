/* Stand-in for Photon's IPhotonPeerListener: the callbacks a PhotonPeer makes while its owner
 * calls Service / DispatchIncomingCommands. */
namespace ExitGames.Client.Photon
{
    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);

        void OnOperationResponse(OperationResponse operationResponse);

        void OnStatusChanged(StatusCode statusCode);

        void OnEvent(EventData eventData);
    }
}
