/* Stand-in for Photon LoadBalancing's ErrorCode: the return codes that refuse a connection, read
 * by LoadBalancingClient when authentication fails. */
namespace ExitGames.Client.Photon.LoadBalancing
{
    public static class ErrorCode
    {
        public const short Ok = 0;
        public const short OperationNotAllowedInCurrentState = -3;
        public const short InvalidOperationCode = -2;
        public const short InvalidAuthentication = 32767;
        public const short CustomAuthenticationFailed = 32766;
        public const short MaxCcuReached = 32757;
        public const short InvalidRegion = 32756;
    }
}
