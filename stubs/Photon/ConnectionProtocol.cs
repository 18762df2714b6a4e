/* Stand-in for Photon's ConnectionProtocol: the transport a peer is asked to use. The in-process
 * stand-in has no sockets, so the value is only kept. */
namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte
    {
        Udp = 0,
        Tcp = 1
    }
}
