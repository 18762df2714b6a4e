/* Stand-in of the game's PlayerIO servers, run in this process: it authenticates users, keeps
   the rooms and their connections, lists rooms, and keeps each user's saved data in memory. It
   answers synchronously; the client library (PlayerIOClient) carries every result over the
   engine's frame loop. It holds no rules of the game: the services room answers each request
   through MessageRouter, and every other room relays what one connection sends to the others. */
using System.Collections.Generic;
using PlayerIOClient;

namespace GameServers
{
    public static class PlayerIOServer
    {
        /* The authentication connections the game uses, each with the argument that names the
           user. */
        static readonly Dictionary<string, string> userArgumentByConnection = new Dictionary<string, string>
        {
            { StringResolver.ResolveString(85268266), StringResolver.ResolveString(85323719) },
            { StringResolver.ResolveString(85288245), StringResolver.ResolveString(85268263) },
        };

        /* Room types whose messages the server answers itself; rooms of any other type relay. */
        static readonly Dictionary<string, IRoomBehaviour> behaviourByRoomType = new Dictionary<string, IRoomBehaviour>
        {
            { StringResolver.ResolveString(85268060), new ServicesRoom() },
        };

        static readonly IRoomBehaviour relay = new RelayRoom();
        static readonly Dictionary<string, ServerRoom> rooms = new Dictionary<string, ServerRoom>();
        static readonly Dictionary<string, UserStore> users = new Dictionary<string, UserStore>();

        static PlayerIOServer()
        {
            foreach (ServerRoom room in MatchmakingRooms.Create(relay))
            {
                rooms.Add(room.Id, room);
            }
        }

        /* The saved data of a user, created on first use with what a new user is given. */
        public static UserStore User(string userId)
        {
            UserStore store;
            if (!users.TryGetValue(userId, out store))
            {
                store = new UserStore(userId);
                PlayerServices.GiveStarterRobot(store);
                users.Add(userId, store);
            }
            return store;
        }

        /* Whether the user has an account: saved data, kept since the user's first login. */
        internal static bool HasUser(string userId)
        {
            return users.ContainsKey(userId);
        }

        /* The user a lobby token (LoginServices) was given to, or null. */
        public static string UserOfToken(string token)
        {
            foreach (UserStore user in users.Values)
            {
                if (token != null && user.Get<string>(LoginServices.LobbyTokenKey, null) == token)
                {
                    return user.UserId;
                }
            }
            return null;
        }

        internal static string Authenticate(string gameId, string connectionId, Dictionary<string, string> arguments)
        {
            CheckGame(gameId);
            string userArgument;
            if (connectionId == null || !userArgumentByConnection.TryGetValue(connectionId, out userArgument))
            {
                throw new PlayerIOError(ErrorCode.UnknownConnection, "Unknown connection: " + connectionId);
            }
            string userId;
            if (!arguments.TryGetValue(userArgument, out userId) || string.IsNullOrEmpty(userId))
            {
                throw new PlayerIOError(ErrorCode.InvalidAuth, "Missing user in the authentication arguments");
            }
            User(userId);
            return userId;
        }

        internal static string Connect(string gameId, string connectionId, string userId, string auth)
        {
            CheckGame(gameId);
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(auth))
            {
                throw new PlayerIOError(ErrorCode.InvalidAuth, "Missing user or auth");
            }
            User(userId);
            return userId;
        }

        internal static bool RecoverPassword(string gameId, string usernameOrEmail)
        {
            CheckGame(gameId);
            if (string.IsNullOrEmpty(usernameOrEmail))
            {
                throw new PlayerIOError(ErrorCode.InvalidArgument, "Missing username or email");
            }
            return true;
        }

        internal static RoomPeer CreateJoinRoom(string userId, string roomId, string roomType, bool visible, Dictionary<string, string> roomData,
                                                System.Action<Message> deliver)
        {
            if (string.IsNullOrEmpty(roomId) || string.IsNullOrEmpty(roomType))
            {
                throw new PlayerIOError(ErrorCode.InvalidArgument, "A room needs an id and a type");
            }
            ServerRoom room;
            if (!rooms.TryGetValue(roomId, out room))
            {
                IRoomBehaviour behaviour;
                if (!behaviourByRoomType.TryGetValue(roomType, out behaviour))
                {
                    behaviour = relay;
                }
                room = new ServerRoom(roomId, roomType, visible, roomData, behaviour);
                rooms.Add(roomId, room);
            }
            return room.Join(userId, deliver);
        }

        internal static List<ServerRoom> ListRooms(string roomType, Dictionary<string, string> searchCriteria, int resultLimit, int resultOffset)
        {
            List<ServerRoom> found = new List<ServerRoom>();
            int skipped = 0;
            foreach (ServerRoom room in rooms.Values)
            {
                if (!room.Visible || room.RoomType != roomType || !room.Matches(searchCriteria))
                {
                    continue;
                }
                if (skipped < resultOffset)
                {
                    skipped++;
                    continue;
                }
                if (resultLimit > 0 && found.Count >= resultLimit)
                {
                    break;
                }
                found.Add(room);
            }
            return found;
        }

        /* A message the server sends to every connection of every room, such as a maintenance notice. */
        public static void SendToAll(Message message)
        {
            ServerRoom[] all = new ServerRoom[rooms.Count];
            rooms.Values.CopyTo(all, 0);
            for (int i = 0; i < all.Length; i++)
            {
                all[i].SendToAll(message);
            }
        }

        internal static void RemoveRoom(ServerRoom room)
        {
            ServerRoom kept;
            if (rooms.TryGetValue(room.Id, out kept) && kept == room)
            {
                rooms.Remove(room.Id);
            }
        }

        static void CheckGame(string gameId)
        {
            if (string.IsNullOrEmpty(gameId))
            {
                throw new PlayerIOError(ErrorCode.UnknownGame, "Missing game id");
            }
        }
    }
}
