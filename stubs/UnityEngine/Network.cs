/* Stand-in for the engine's legacy Network: the peer's state and connections. Connect records
   the address and port asked for and connects to the game server stand-in through
   NetworkTransport, InitializeServer records the port and makes this peer a server with no
   clients, and view ids are handed out in order. */
namespace UnityEngine
{
    public static partial class Network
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

        /* The address and port of the last Connect. */
        internal static string connectAddress { get; private set; }

        internal static int connectPort { get; private set; }

        public static NetworkConnectionError Connect(string IP, int remotePort)
        {
            connectAddress = IP;
            connectPort = remotePort;
            Debug.Log("Network.Connect: " + IP + ":" + remotePort);
            return NetworkTransport.Connect(IP, remotePort);
        }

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
            NetworkTransport.Disconnect();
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
        Client = 2
    }

    public enum NetworkConnectionError
    {
        NoError = 0,
        AlreadyConnectedToAnotherServer = -1,
        ConnectionFailed = 15
    }

    public enum RPCMode
    {
        Server = 0
    }

    public enum NetworkStateSynchronization
    {
        ReliableDeltaCompressed = 1,
        Unreliable = 2
    }
}
