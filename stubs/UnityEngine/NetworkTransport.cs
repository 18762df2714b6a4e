/* Part of the engine stand-in: carries the legacy networking between this client and the game
   server stand-in (GameServers.GameServer) in this process. Connecting, disconnecting and the
   remote procedure calls the client sends reach the server at once; what comes back (the
   engine's connection messages to every script, and the server's calls on the client's network
   views) is delivered on a later frame, as the engine delivers network messages in its frame
   loop. */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum NetworkDisconnection
    {
        Disconnected = 19,
        LostConnection = 20
    }

    public static partial class Network
    {
        internal static void SetPeerType(NetworkPeerType type)
        {
            peerType = type;
        }
    }

    internal static class NetworkTransport
    {
        static readonly Queue<Action> inbox = new Queue<Action>();
        static NetworkPump pump;

        internal static NetworkConnectionError Connect(string host, int port)
        {
            if (Network.peerType != NetworkPeerType.Disconnected)
            {
                return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            }
            if (GameServers.GameServer.Accept(host, port))
            {
                Network.SetPeerType(NetworkPeerType.Client);
                Post(() => SendToAllScripts("OnConnectedToServer", null));
            }
            else
            {
                Post(() => SendToAllScripts("OnFailedToConnect", NetworkConnectionError.ConnectionFailed));
            }
            return NetworkConnectionError.NoError;
        }

        internal static void Disconnect()
        {
            if (Network.peerType == NetworkPeerType.Client)
            {
                GameServers.GameServer.ClientLeft();
                Post(() => SendToAllScripts("OnDisconnectedFromServer", NetworkDisconnection.Disconnected));
            }
        }

        internal static void Send(NetworkView view, string name, RPCMode mode, object[] args)
        {
            if (Network.peerType == NetworkPeerType.Client && mode == RPCMode.Server)
            {
                GameServers.GameServer.Receive(view.viewID, name, args);
            }
        }

        /* The server calls a method on the client's views with that view id. */
        internal static void CallOnClient(NetworkViewID viewId, string name, object[] args)
        {
            Post(() => Invoke(viewId, name, args));
        }

        /* The server is gone: the client hears that the connection was lost. */
        internal static void LoseConnection()
        {
            if (Network.peerType == NetworkPeerType.Client)
            {
                Network.SetPeerType(NetworkPeerType.Disconnected);
                Post(() => SendToAllScripts("OnDisconnectedFromServer", NetworkDisconnection.LostConnection));
            }
        }

        internal static void Reset()
        {
            inbox.Clear();
            Network.SetPeerType(NetworkPeerType.Disconnected);
        }

        internal static void Flush()
        {
            int count = inbox.Count;
            for (int i = 0; i < count; i++)
            {
                inbox.Dequeue()();
            }
        }

        static void Post(Action delivery)
        {
            if (pump == null || pump.destroyed)
            {
                GameObject host = new GameObject("NetworkTransport");
                Object.DontDestroyOnLoad(host);
                pump = host.AddComponent<NetworkPump>();
            }
            inbox.Enqueue(delivery);
        }

        static void SendToAllScripts(string message, object value)
        {
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (!behaviour.destroyed)
                {
                    MessageTable.SendWithValue(behaviour, message, value);
                }
            }
        }

        static void Invoke(NetworkViewID viewId, string name, object[] args)
        {
            foreach (NetworkView view in Object.FindObjectsOfType<NetworkView>())
            {
                if (view.viewID.id != viewId.id)
                {
                    continue;
                }
                foreach (MonoBehaviour behaviour in view.GetComponents<MonoBehaviour>())
                {
                    MethodInfo method = MessageTable.FindMethod(behaviour.GetType(), name, args.Length);
                    if (method == null)
                    {
                        continue;
                    }
                    try
                    {
                        method.Invoke(behaviour, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                    }
                }
            }
        }
    }

    /* Delivers what the game server sent, once a frame. */
    internal sealed class NetworkPump : MonoBehaviour
    {
        void Update()
        {
            NetworkTransport.Flush();
        }
    }
}
