/* Stand-in for Photon LoadBalancing's ParameterCode: the parameter keys of the connection
 * steps. */
namespace ExitGames.Client.Photon.LoadBalancing
{
    public static class ParameterCode
    {
        public const byte RoomName = 255;
        public const byte UserId = 225;
        public const byte ApplicationId = 224;
        public const byte AppVersion = 220;
        public const byte ClientAuthenticationType = 217;
        public const byte ClientAuthenticationParams = 216;
    }
}
