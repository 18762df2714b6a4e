/* Stand-in for Photon's DebugLevel: the severity handed to IPhotonPeerListener.DebugReturn. */
namespace ExitGames.Client.Photon
{
    public enum DebugLevel : byte
    {
        OFF = 0,
        ERROR = 1,
        WARNING = 2,
        INFO = 3,
        ALL = 5
    }
}
