/*
 * Byte lobby types; value 1 is skipped, so SqlLobby is 2.
 */
namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum LobbyType : byte
    {
        Default = 0,
        SqlLobby = 2,
        AsyncRandomLobby = 3
    }
}
