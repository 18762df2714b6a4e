/* Stand-in for Photon LoadBalancing's LoadBalancingPeer: a PhotonPeer with the connection-step
 * operations the LoadBalancingClient sends. */
using System.Collections.Generic;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public class LoadBalancingPeer : PhotonPeer
    {
        public LoadBalancingPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType) : base(listener, protocolType)
        {
        }

        public virtual bool OpAuthenticate(string appId, string appVersion, string userId, AuthenticationValues authValues)
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            parameters[ParameterCode.ApplicationId] = appId;
            parameters[ParameterCode.AppVersion] = appVersion;
            parameters[ParameterCode.UserId] = userId;
            if (authValues != null)
            {
                parameters[ParameterCode.ClientAuthenticationType] = (byte)authValues.AuthType;
                parameters[ParameterCode.ClientAuthenticationParams] = authValues.AuthParameters;
            }
            return OpCustom(OperationCode.Authenticate, parameters, true);
        }

        public virtual bool OpJoinLobby()
        {
            return OpCustom(OperationCode.JoinLobby, null, true);
        }

        public virtual bool OpJoinRoom(string roomName)
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            parameters[ParameterCode.RoomName] = roomName;
            return OpCustom(OperationCode.JoinGame, parameters, true);
        }
    }
}
