/* Stand-in for Photon LoadBalancing's DisconnectCause: why the last connection ended (None when
 * the client itself disconnected). */
namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum DisconnectCause
    {
        None,
        DisconnectByServerUserLimit,
        ExceptionOnConnect,
        DisconnectByServer,
        TimeoutDisconnect,
        Exception,
        InvalidAuthentication,
        MaxCcuReached,
        InvalidRegion,
        OperationNotAllowedInCurrentState,
        CustomAuthenticationFailed
    }
}
