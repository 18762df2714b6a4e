/* Stand-in for PlayerIO's Multiplayer service: creating or joining rooms and listing them on the
   in-process server. Results arrive through the callbacks on the engine's frame loop. */
using System.Collections.Generic;
using GameServers;

namespace PlayerIOClient
{
    public sealed class Multiplayer
    {
        readonly Client client;

        internal Multiplayer(Client client)
        {
            this.client = client;
        }

        public ServerEndpoint DevelopmentServer { get; set; }

        public void CreateJoinRoom(string roomId, string roomType, bool visible, Dictionary<string, string> roomData,
                                   Dictionary<string, string> joinData, Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
        {
            PlayerIO.Run(() =>
            {
                Connection connection = new Connection();
                RoomPeer peer = PlayerIOServer.CreateJoinRoom(client.ConnectUserId, roomId, roomType, visible, Copy(roomData),
                                                              connection.OnServerMessage);
                connection.Open(peer);
                return connection;
            }, successCallback, errorCallback);
        }

        public void ListRooms(string roomType, Dictionary<string, string> searchCriteria, int resultLimit, int resultOffset,
                              Callback<RoomInfo[]> successCallback)
        {
            ListRooms(roomType, searchCriteria, resultLimit, resultOffset, successCallback, null);
        }

        public void ListRooms(string roomType, Dictionary<string, string> searchCriteria, int resultLimit, int resultOffset,
                              Callback<RoomInfo[]> successCallback, Callback<PlayerIOError> errorCallback)
        {
            PlayerIO.Run(() =>
            {
                List<ServerRoom> rooms = PlayerIOServer.ListRooms(roomType, searchCriteria, resultLimit, resultOffset);
                RoomInfo[] infos = new RoomInfo[rooms.Count];
                for (int i = 0; i < rooms.Count; i++)
                {
                    infos[i] = new RoomInfo(rooms[i].Id, rooms[i].OnlineUsers, new Dictionary<string, string>(rooms[i].RoomData));
                }
                return infos;
            }, successCallback, errorCallback);
        }

        static Dictionary<string, string> Copy(Dictionary<string, string> data)
        {
            return data == null ? new Dictionary<string, string>() : new Dictionary<string, string>(data);
        }
    }
}
