/* Stand-in for PlayerIO's RoomInfo: what a room listing says about one room. */
using System.Collections.Generic;

namespace PlayerIOClient
{
    public sealed class RoomInfo
    {
        readonly string id;
        readonly int onlineUsers;
        readonly Dictionary<string, string> roomData;

        internal RoomInfo(string id, int onlineUsers, Dictionary<string, string> roomData)
        {
            this.id = id;
            this.onlineUsers = onlineUsers;
            this.roomData = roomData;
        }

        public string Id
        {
            get { return id; }
        }

        public int OnlineUsers
        {
            get { return onlineUsers; }
        }

        public Dictionary<string, string> RoomData
        {
            get { return roomData; }
        }
    }
}
