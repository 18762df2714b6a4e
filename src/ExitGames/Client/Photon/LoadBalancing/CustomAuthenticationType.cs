/*
 * Byte-sized custom authentication provider codes; None uses 255 rather than zero.
 */
namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum CustomAuthenticationType : byte
    {
        Custom = 0,
        Steam = 1,
        Facebook = 2,
        None = 255
    }
}
