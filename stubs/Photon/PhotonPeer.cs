/* Stand-in for Photon's PhotonPeer, working in-process: Connect opens a connection to an
 * application of GameServers.PhotonServerHost (no sockets), operations wait in an outgoing queue
 * until SendOutgoingCommands hands them to the server, and whatever the server sends back
 * (responses, events, status changes) waits in an incoming queue until DispatchIncomingCommands
 * gives it to the listener, on the caller's thread. */
using System.Collections.Generic;
using GameServers;

namespace ExitGames.Client.Photon
{
    public class PhotonPeer
    {
        private readonly object _sync = new object();
        private readonly Queue<OperationRequest> _outgoing = new Queue<OperationRequest>();
        private readonly Queue<object> _incoming = new Queue<object>();
        private PhotonConnection _connection;

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            Listener = listener;
            UsedProtocol = protocolType;
            TimePingInterval = 1000;
        }

        public IPhotonPeerListener Listener { get; protected set; }

        public ConnectionProtocol UsedProtocol { get; private set; }

        public int TimePingInterval { get; set; }

        public bool IsConnected
        {
            get
            {
                lock (_sync)
                {
                    return _connection != null;
                }
            }
        }

        /// <summary>
        /// Starts connecting; the outcome (Connect, or ExceptionOnConnect then Disconnect) arrives
        /// as a status change on a later dispatch. False while a connection is open.
        /// </summary>
        public virtual bool Connect(string serverAddress, string applicationName)
        {
            lock (_sync)
            {
                if (_connection != null)
                {
                    return false;
                }
                _outgoing.Clear();
                _incoming.Clear();
            }
            PhotonConnection connection = PhotonServerHost.Connect(serverAddress, applicationName, Receive);
            lock (_sync)
            {
                _connection = connection;
                if (connection == null)
                {
                    _incoming.Enqueue(StatusCode.ExceptionOnConnect);
                    _incoming.Enqueue(StatusCode.Disconnect);
                }
                else
                {
                    _incoming.Enqueue(StatusCode.Connect);
                }
            }
            return true;
        }

        /// <summary>
        /// Closes the connection; what was not yet sent or dispatched is dropped and the
        /// Disconnect status arrives on the next dispatch.
        /// </summary>
        public virtual void Disconnect()
        {
            PhotonConnection connection;
            lock (_sync)
            {
                connection = _connection;
                if (connection == null)
                {
                    return;
                }
                _connection = null;
                _outgoing.Clear();
                _incoming.Clear();
                _incoming.Enqueue(StatusCode.Disconnect);
            }
            connection.Close();
        }

        public virtual bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            return OpCustom(customOpCode, customOpParameters, sendReliable, 0, false);
        }

        /// <summary>
        /// Queues an operation for the next SendOutgoingCommands; false when not connected. The
        /// parameters are copied, as serialising them would.
        /// </summary>
        public virtual bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable, byte channelId, bool encrypt)
        {
            lock (_sync)
            {
                if (_connection == null)
                {
                    return false;
                }
                OperationRequest request = new OperationRequest();
                request.OperationCode = customOpCode;
                request.Parameters = customOpParameters == null ? new Dictionary<byte, object>() : new Dictionary<byte, object>(customOpParameters);
                _outgoing.Enqueue(request);
                return true;
            }
        }

        public virtual void Service()
        {
            while (DispatchIncomingCommands())
            {
            }
            while (SendOutgoingCommands())
            {
            }
        }

        /// <summary>
        /// Gives the oldest incoming message to the listener; false when there was none.
        /// </summary>
        public virtual bool DispatchIncomingCommands()
        {
            object message;
            lock (_sync)
            {
                if (_incoming.Count == 0)
                {
                    return false;
                }
                message = _incoming.Dequeue();
            }
            if (message is OperationResponse)
            {
                Listener.OnOperationResponse((OperationResponse)message);
            }
            else if (message is EventData)
            {
                Listener.OnEvent((EventData)message);
            }
            else
            {
                Listener.OnStatusChanged((StatusCode)message);
            }
            return true;
        }

        /// <summary>
        /// Hands every queued operation to the server, which answers into the incoming queue.
        /// Returns false: nothing is left to send.
        /// </summary>
        public virtual bool SendOutgoingCommands()
        {
            while (true)
            {
                PhotonConnection connection;
                OperationRequest request;
                lock (_sync)
                {
                    if (_connection == null || _outgoing.Count == 0)
                    {
                        return false;
                    }
                    connection = _connection;
                    request = _outgoing.Dequeue();
                }
                connection.Send(request);
            }
        }

        /// <summary>
        /// Keeps the connection alive without sending operations or dispatching; safe from another
        /// thread. False when not connected.
        /// </summary>
        public virtual bool SendAcksOnly()
        {
            return IsConnected;
        }

        private void Receive(object message)
        {
            lock (_sync)
            {
                if (_connection != null)
                {
                    _incoming.Enqueue(message);
                }
            }
        }
    }
}
