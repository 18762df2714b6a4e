/* Stand-in for Photon LoadBalancing's OperationCode: the operation codes of the connection steps
 * the client performs itself (the game's own operations use other codes). */
namespace ExitGames.Client.Photon.LoadBalancing
{
    public static class OperationCode
    {
        public const byte Authenticate = 230;
        public const byte JoinLobby = 229;
        public const byte JoinGame = 226;
    }
}
