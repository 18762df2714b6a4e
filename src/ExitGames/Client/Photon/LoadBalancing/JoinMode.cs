/*
 * Byte join modes: default, create when missing, or rejoin.
 */
namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum JoinMode : byte
    {
        Default = 0,
        CreateIfNotExists = 1,
        Rejoin = 2
    }
}
