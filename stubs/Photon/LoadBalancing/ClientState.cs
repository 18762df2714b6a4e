/* Stand-in for Photon LoadBalancing's ClientState: the steps a LoadBalancingClient goes through
 * (those the in-process stand-in uses). */
namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum ClientState
    {
        Uninitialized,
        PeerCreated,
        ConnectingToMasterserver,
        Authenticating,
        ConnectedToMaster,
        JoinedLobby,
        Joining,
        Joined,
        Disconnecting,
        Disconnected
    }
}
