/* Stand-in of the matchmaking lobby rooms that the game's servers keep open: one visible room of
   the lobby's room type for each game mode, whose data names the mode. They are relay rooms and
   stay open when the last connection leaves. */
using System;
using System.Collections.Generic;

namespace GameServers
{
    internal static class MatchmakingRooms
    {
        static readonly string RoomType = StringResolver.ResolveString(85267765);
        static readonly string GameModeKey = StringResolver.ResolveString(85275918);

        internal static List<ServerRoom> Create(IRoomBehaviour behaviour)
        {
            List<ServerRoom> created = new List<ServerRoom>();
            /* The modes are the names of the game's GameModeType, looked up by name so that this
               folder builds while that enum's file does not. */
            Type modes = typeof(MatchmakingRooms).Assembly.GetType("GameModeType");
            if (modes == null)
            {
                return created;
            }
            foreach (string mode in Enum.GetNames(modes))
            {
                Dictionary<string, string> roomData = new Dictionary<string, string>();
                roomData.Add(GameModeKey, mode);
                ServerRoom room = new ServerRoom(RoomType + "_" + mode, RoomType, true, roomData, behaviour);
                room.Standing = true;
                created.Add(room);
            }
            return created;
        }
    }
}
