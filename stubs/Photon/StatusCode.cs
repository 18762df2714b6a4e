/* Stand-in for Photon's StatusCode: the connection changes a peer reports through
 * IPhotonPeerListener.OnStatusChanged (only those the in-process stand-in produces). */
namespace ExitGames.Client.Photon
{
    public enum StatusCode
    {
        ExceptionOnConnect = 1023,
        Connect = 1024,
        Disconnect = 1025
    }
}
