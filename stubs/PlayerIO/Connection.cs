/* Stand-in for PlayerIO's Connection: a client's place in one room of the in-process server.
   Sent messages are copied and reach the room on the next frame; what the room sends back, and
   the end of the connection, reach the OnMessage and OnDisconnect handlers on the frame loop. */
using GameServers;

namespace PlayerIOClient
{
    public sealed class Connection
    {
        RoomPeer peer;
        bool connected;

        internal Connection()
        {
        }

        public event MessageReceivedEventHandler OnMessage;

        public event DisconnectEventHandler OnDisconnect;

        public bool Connected
        {
            get { return connected; }
        }

        public void AddOnMessage(MessageReceivedEventHandler handler)
        {
            OnMessage += handler;
        }

        public void AddOnDisconnect(DisconnectEventHandler handler)
        {
            OnDisconnect += handler;
        }

        public void Send(Message message)
        {
            if (!connected)
            {
                return;
            }
            Message copy = message.Copy();
            RoomPeer target = peer;
            CallbackQueue.Post(() => target.Receive(copy));
        }

        public void Disconnect()
        {
            if (!connected)
            {
                return;
            }
            RoomPeer target = peer;
            Close("Disconnected by the client");
            target.Leave();
        }

        internal void Open(RoomPeer roomPeer)
        {
            peer = roomPeer;
            connected = true;
        }

        /* Called by the server, in its own frame; the message reaches the handlers on the next. */
        internal void OnServerMessage(Message message)
        {
            Message copy = message.Copy();
            CallbackQueue.Post(() =>
            {
                MessageReceivedEventHandler handler = OnMessage;
                if (connected && handler != null)
                {
                    handler(this, copy);
                }
            });
        }

        void Close(string reason)
        {
            connected = false;
            CallbackQueue.Post(() =>
            {
                DisconnectEventHandler handler = OnDisconnect;
                if (handler != null)
                {
                    handler(this, reason);
                }
            });
        }
    }
}
