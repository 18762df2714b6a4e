/* Stand-in for the engine's legacy Network: the peer's state and connections. Nothing is sent
   or received yet: InitializeServer records the port and makes this peer a server with no
   clients, and view ids are handed out in order. */
namespace UnityEngine
{
    public static class Network
    {
        static int lastViewId;

        public static NetworkPeerType peerType { get; private set; }

        public static NetworkPlayer[] connections
        {
            get { return new NetworkPlayer[0]; }
        }

        public static float sendRate { get; set; } = 15f;

        internal static int listenPort { get; private set; }

        internal static int maxConnections { get; private set; }

        public static void InitializeSecurity()
        {
        }

        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            if (peerType != NetworkPeerType.Disconnected)
            {
                return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            }
            maxConnections = connections;
            Network.listenPort = listenPort;
            peerType = NetworkPeerType.Server;
            return NetworkConnectionError.NoError;
        }

        public static void Disconnect()
        {
            peerType = NetworkPeerType.Disconnected;
        }

        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
        {
        }

        public static int GetAveragePing(NetworkPlayer player)
        {
            return -1;
        }

        public static NetworkViewID AllocateViewID()
        {
            return new NetworkViewID(++lastViewId);
        }
    }

    public enum NetworkPeerType
    {
        Disconnected = 0,
        Server = 1,
        Client = 2,
        Connecting = 3
    }

    public enum NetworkConnectionError
    {
        NoError = 0,
        RSAPublicKeyMismatch = 21,
        InvalidPassword = 23,
        ConnectionFailed = 15,
        TooManyConnectedPlayers = 18,
        ConnectionBanned = 22,
        AlreadyConnectedToServer = 16,
        AlreadyConnectedToAnotherServer = -1,
        CreateSocketOrThreadFailure = -2,
        IncorrectParameters = -3,
        EmptyConnectTarget = -4,
        InternalDirectConnectFailed = -5,
        NATTargetNotConnected = 69,
        NATTargetConnectionLost = 71,
        NATPunchthroughFailed = 73
    }

    public enum RPCMode
    {
        Server = 0,
        Others = 1,
        OthersBuffered = 5,
        All = 2,
        AllBuffered = 6
    }

    public enum NetworkStateSynchronization
    {
        Off = 0,
        ReliableDeltaCompressed = 1,
        Unreliable = 2
    }
}
