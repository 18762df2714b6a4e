/* Stand-in for Photon LoadBalancing's LoadBalancingClient, working: Connect opens the peer and
 * authenticates, which reaches ConnectedToMaster (then JoinedLobby when AutoJoinLobby is set);
 * OpJoinRoom reaches Joined; Disconnect, a failed connection or a refused authentication end in
 * Disconnected with DisconnectedCause set. Every change of State goes to OnStateChangeAction.
 * Callbacks come only from Service(), on the caller's thread. */
using System;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public class LoadBalancingClient : IPhotonPeerListener
    {
        public LoadBalancingPeer loadBalancingPeer;

        public Action<ClientState> OnStateChangeAction;

        public bool AutoJoinLobby = true;

        private ClientState _state = ClientState.Uninitialized;

        public LoadBalancingClient(ConnectionProtocol protocol = ConnectionProtocol.Udp)
        {
            loadBalancingPeer = new LoadBalancingPeer(this, protocol);
            State = ClientState.PeerCreated;
        }

        public string MasterServerAddress { get; protected set; }

        public string AppId { get; protected set; }

        public string AppVersion { get; protected set; }

        public string UserId { get; protected set; }

        public AuthenticationValues AuthValues { get; set; }

        public DisconnectCause DisconnectedCause { get; protected set; }

        public ClientState State
        {
            get
            {
                return _state;
            }
            protected set
            {
                if (_state == value)
                {
                    return;
                }
                _state = value;
                if (OnStateChangeAction != null)
                {
                    OnStateChangeAction(value);
                }
            }
        }

        public virtual bool Connect(string serverAddress, string appId, string appVersion, string nickName, AuthenticationValues authValues)
        {
            MasterServerAddress = serverAddress;
            AppId = appId;
            AppVersion = appVersion;
            UserId = nickName;
            AuthValues = authValues;
            if (!loadBalancingPeer.Connect(serverAddress, appId))
            {
                return false;
            }
            DisconnectedCause = DisconnectCause.None;
            State = ClientState.ConnectingToMasterserver;
            return true;
        }

        public void Disconnect()
        {
            if (State == ClientState.Disconnected || State == ClientState.PeerCreated)
            {
                return;
            }
            State = ClientState.Disconnecting;
            loadBalancingPeer.Disconnect();
        }

        public virtual bool OpJoinRoom(string roomName)
        {
            if (!loadBalancingPeer.OpJoinRoom(roomName))
            {
                return false;
            }
            State = ClientState.Joining;
            return true;
        }

        public void Service()
        {
            loadBalancingPeer.Service();
        }

        public virtual void DebugReturn(DebugLevel level, string message)
        {
        }

        public virtual void OnOperationResponse(OperationResponse operationResponse)
        {
            switch (operationResponse.OperationCode)
            {
                case OperationCode.Authenticate:
                    if (operationResponse.ReturnCode != ErrorCode.Ok)
                    {
                        DebugReturn(DebugLevel.ERROR, operationResponse.DebugMessage);
                        DisconnectedCause = CauseOf(operationResponse.ReturnCode);
                        Disconnect();
                        break;
                    }
                    State = ClientState.ConnectedToMaster;
                    if (AutoJoinLobby)
                    {
                        loadBalancingPeer.OpJoinLobby();
                    }
                    break;
                case OperationCode.JoinLobby:
                    if (operationResponse.ReturnCode == ErrorCode.Ok)
                    {
                        State = ClientState.JoinedLobby;
                    }
                    break;
                case OperationCode.JoinGame:
                    if (operationResponse.ReturnCode == ErrorCode.Ok)
                    {
                        State = ClientState.Joined;
                    }
                    break;
            }
        }

        public virtual void OnStatusChanged(StatusCode statusCode)
        {
            switch (statusCode)
            {
                case StatusCode.Connect:
                    State = ClientState.Authenticating;
                    loadBalancingPeer.OpAuthenticate(AppId, AppVersion, UserId, AuthValues);
                    break;
                case StatusCode.ExceptionOnConnect:
                    DisconnectedCause = DisconnectCause.ExceptionOnConnect;
                    break;
                case StatusCode.Disconnect:
                    State = ClientState.Disconnected;
                    break;
            }
        }

        public virtual void OnEvent(EventData photonEvent)
        {
        }

        private static DisconnectCause CauseOf(short returnCode)
        {
            switch (returnCode)
            {
                case ErrorCode.CustomAuthenticationFailed:
                    return DisconnectCause.CustomAuthenticationFailed;
                case ErrorCode.MaxCcuReached:
                    return DisconnectCause.MaxCcuReached;
                case ErrorCode.InvalidRegion:
                    return DisconnectCause.InvalidRegion;
                case ErrorCode.OperationNotAllowedInCurrentState:
                    return DisconnectCause.OperationNotAllowedInCurrentState;
                default:
                    return DisconnectCause.InvalidAuthentication;
            }
        }
    }
}
