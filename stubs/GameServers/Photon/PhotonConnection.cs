/* Stand-in for the server's side of one client connection to a Photon application: the client
 * sends operations through it and the application delivers replies and events back through it. */
using System;
using ExitGames.Client.Photon;

namespace GameServers
{
    public sealed class PhotonConnection
    {
        private readonly PhotonApplication _application;
        private readonly Action<object> _deliver;
        private bool _open = true;

        internal PhotonConnection(PhotonApplication application, Action<object> deliver)
        {
            _application = application;
            _deliver = deliver;
        }

        /// <summary>The user id given when authenticating; null before.</summary>
        public string UserId { get; internal set; }

        /// <summary>True once the connection has joined the application's room.</summary>
        public bool Joined { get; internal set; }

        public void Send(OperationRequest request)
        {
            lock (PhotonServerHost.Sync)
            {
                if (_open)
                {
                    _application.Receive(this, request);
                }
            }
        }

        public void Close()
        {
            lock (PhotonServerHost.Sync)
            {
                if (_open)
                {
                    _open = false;
                    _application.Remove(this);
                }
            }
        }

        internal void Deliver(object message)
        {
            if (_open)
            {
                _deliver(message);
            }
        }
    }
}
