/* Stand-in for a Photon server application of the game: it answers the connection steps
 * (authenticate, join lobby, join room) for everyone, and each other operation through the
 * handler registered for its code. Every reply echoes the request's parameter 0 (the id the
 * client matches replies by). A handler that throws is answered with FailureCode and the
 * exception's message; an unknown code with -2, an operation before authenticating with -3.
 * Events go to the joined connections of a user. */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;

namespace GameServers
{
    public abstract class PhotonApplication
    {
        protected delegate void Handler(PhotonConnection peer, Dictionary<byte, object> request, OperationResponse reply);

        private readonly Dictionary<byte, Handler> _handlers = new Dictionary<byte, Handler>();
        private readonly List<PhotonConnection> _connections = new List<PhotonConnection>();

        protected virtual short FailureCode
        {
            get { return -1; }
        }

        protected void Handle(byte operationCode, Handler handler)
        {
            _handlers[operationCode] = handler;
        }

        /// <summary>True while the user has a joined connection.</summary>
        protected bool IsOnline(string userId)
        {
            return _connections.Exists(c => c.Joined && c.UserId == userId);
        }

        /// <summary>Sends an event to every joined connection of the user (none if offline).</summary>
        protected void Raise(string userId, byte eventCode, Dictionary<byte, object> parameters)
        {
            foreach (PhotonConnection connection in _connections.ToArray())
            {
                if (connection.Joined && connection.UserId == userId)
                {
                    EventData eventData = new EventData();
                    eventData.Code = eventCode;
                    eventData.Parameters = new Dictionary<byte, object>(parameters);
                    connection.Deliver(eventData);
                }
            }
        }

        /// <summary>Called when the user's first connection joins.</summary>
        protected virtual void OnUserOnline(string userId)
        {
        }

        /// <summary>Called when the user's last joined connection closes.</summary>
        protected virtual void OnUserOffline(string userId)
        {
        }

        internal PhotonConnection Open(Action<object> deliver)
        {
            PhotonConnection connection = new PhotonConnection(this, deliver);
            _connections.Add(connection);
            return connection;
        }

        internal void Remove(PhotonConnection connection)
        {
            _connections.Remove(connection);
            if (connection.Joined && !IsOnline(connection.UserId))
            {
                OnUserOffline(connection.UserId);
            }
        }

        internal void Receive(PhotonConnection peer, OperationRequest request)
        {
            Dictionary<byte, object> parameters = request.Parameters ?? new Dictionary<byte, object>();
            OperationResponse reply = new OperationResponse();
            reply.OperationCode = request.OperationCode;
            reply.Parameters = new Dictionary<byte, object>();
            object responseId;
            if (parameters.TryGetValue(0, out responseId))
            {
                reply.Parameters[0] = responseId;
            }
            bool joining = false;
            Handler handler;
            if (request.OperationCode == OperationCode.Authenticate)
            {
                object userId;
                parameters.TryGetValue(ParameterCode.UserId, out userId);
                peer.UserId = (userId as string) ?? string.Empty;
            }
            else if (peer.UserId == null)
            {
                reply.ReturnCode = ErrorCode.OperationNotAllowedInCurrentState;
                reply.DebugMessage = "not authenticated";
            }
            else if (request.OperationCode == OperationCode.JoinGame)
            {
                joining = !peer.Joined;
                peer.Joined = true;
            }
            else if (request.OperationCode == OperationCode.JoinLobby)
            {
            }
            else if (_handlers.TryGetValue(request.OperationCode, out handler))
            {
                try
                {
                    handler(peer, parameters, reply);
                }
                catch (Exception exception)
                {
                    reply.ReturnCode = FailureCode;
                    reply.DebugMessage = exception.Message;
                }
            }
            else
            {
                reply.ReturnCode = ErrorCode.InvalidOperationCode;
                reply.DebugMessage = "unknown operation " + request.OperationCode;
            }
            peer.Deliver(reply);
            if (joining && _connections.FindAll(c => c.Joined && c.UserId == peer.UserId).Count == 1)
            {
                OnUserOnline(peer.UserId);
            }
        }
    }
}
