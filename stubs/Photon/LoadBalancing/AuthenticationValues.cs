/* Stand-in for Photon LoadBalancing's AuthenticationValues: what the client sends with its
 * authenticate operation. */
namespace ExitGames.Client.Photon.LoadBalancing
{
    public class AuthenticationValues
    {
        public CustomAuthenticationType AuthType = CustomAuthenticationType.None;

        public string AuthParameters;
    }
}
