/* Stand-in of a room on the game's PlayerIO servers: its id, type, data and the connections in
   it (one RoomPeer each). What a connection sends goes to the room's behaviour: the services room
   answers the sender, every other room passes the message on to the other connections. An empty
   room is closed, unless it is a standing one (MatchmakingRooms). */
using System;
using System.Collections.Generic;
using PlayerIOClient;

namespace GameServers
{
    internal interface IRoomBehaviour
    {
        void OnMessage(ServerRoom room, RoomPeer sender, Message message);
    }

    internal sealed class ServerRoom
    {
        readonly string id;
        readonly string roomType;
        readonly bool visible;
        readonly Dictionary<string, string> roomData;
        readonly IRoomBehaviour behaviour;
        readonly List<RoomPeer> peers = new List<RoomPeer>();

        internal ServerRoom(string id, string roomType, bool visible, Dictionary<string, string> roomData, IRoomBehaviour behaviour)
        {
            this.id = id;
            this.roomType = roomType;
            this.visible = visible;
            this.roomData = roomData;
            this.behaviour = behaviour;
        }

        internal string Id
        {
            get { return id; }
        }

        internal string RoomType
        {
            get { return roomType; }
        }

        internal bool Visible
        {
            get { return visible; }
        }

        internal Dictionary<string, string> RoomData
        {
            get { return roomData; }
        }

        /* A room the server keeps open when it is empty. */
        internal bool Standing;

        internal int OnlineUsers
        {
            get { return peers.Count; }
        }

        internal bool Matches(Dictionary<string, string> searchCriteria)
        {
            if (searchCriteria == null)
            {
                return true;
            }
            foreach (KeyValuePair<string, string> criterion in searchCriteria)
            {
                string value;
                if (!roomData.TryGetValue(criterion.Key, out value) || value != criterion.Value)
                {
                    return false;
                }
            }
            return true;
        }

        internal RoomPeer Join(string userId, Action<Message> deliver)
        {
            RoomPeer peer = new RoomPeer(this, userId, deliver);
            peers.Add(peer);
            return peer;
        }

        internal void Receive(RoomPeer sender, Message message)
        {
            if (peers.Contains(sender))
            {
                behaviour.OnMessage(this, sender, message);
            }
        }

        /* The connection of a user that joined last. */
        internal RoomPeer LatestPeer(string userId)
        {
            return peers.FindLast(p => p.UserId == userId);
        }

        internal void SendToAll(Message message)
        {
            RoomPeer[] all = peers.ToArray();
            for (int i = 0; i < all.Length; i++)
            {
                all[i].Send(message);
            }
        }

        internal void SendToOthers(RoomPeer sender, Message message)
        {
            RoomPeer[] others = peers.ToArray();
            for (int i = 0; i < others.Length; i++)
            {
                if (others[i] != sender)
                {
                    others[i].Send(message);
                }
            }
        }

        internal void Leave(RoomPeer peer)
        {
            peers.Remove(peer);
            if (peers.Count == 0 && !Standing)
            {
                PlayerIOServer.RemoveRoom(this);
            }
        }
    }

    /* One connection in a room, as the server sees it: the user and the way back to the client. */
    internal sealed class RoomPeer
    {
        readonly ServerRoom room;
        readonly string userId;
        readonly Action<Message> deliver;

        internal RoomPeer(ServerRoom room, string userId, Action<Message> deliver)
        {
            this.room = room;
            this.userId = userId;
            this.deliver = deliver;
        }

        internal string UserId
        {
            get { return userId; }
        }

        /* A message from the client. */
        internal void Receive(Message message)
        {
            room.Receive(this, message);
        }

        /* A message to the client. */
        internal void Send(Message message)
        {
            deliver(message);
        }

        /* The client left. */
        internal void Leave()
        {
            room.Leave(this);
        }
    }

    /* A room the server does not answer in: each message reaches the other connections. */
    internal sealed class RelayRoom : IRoomBehaviour
    {
        public void OnMessage(ServerRoom room, RoomPeer sender, Message message)
        {
            room.SendToOthers(sender, message);
        }
    }

    /* The services room: each request is answered to its sender by the message router. Once the
       user has joined again from another client, a request from the older connection is answered
       with the other error type the client listens for, the session conflict, with the caller's
       session id at the end. */
    internal sealed class ServicesRoom : IRoomBehaviour
    {
        static readonly string SessionConflictType = StringResolver.ResolveString(85315886);

        public void OnMessage(ServerRoom room, RoomPeer sender, Message message)
        {
            if (room.LatestPeer(sender.UserId) != sender)
            {
                Message conflict = new Message(SessionConflictType, "The account is in use on another client");
                if (message.Count > 0 && message[message.Count - 1] is string)
                {
                    conflict.Add((string)message[message.Count - 1]);
                }
                sender.Send(conflict);
                return;
            }
            sender.Send(MessageRouter.Handle(sender.UserId, message));
        }
    }
}
