/* Stand-in of the service that gives a multiplayer battle's client the robots of the players in its
   match: the asking player, on team 0, and the other players the game server stand-in puts in the
   match (GameServer.Players), on theirs. Each robot is the one in the player's selected garage
   slot, under the slot's name, sent as the client reads another player's robot. The server keeps
   no cost, score, weight, level, weapon category or robot class of a robot: those go as none. */
using System.Collections.Generic;
using System.IO;

namespace GameServers
{
    internal static class MatchServices
    {
        internal static void Register()
        {
            // the count, then each player's robot
            MessageRouter.Add("LoadMatchRobots", call =>
            {
                List<object> values = new List<object> { GameServer.Players.Count + 1, MatchRobot(call.User, 0) };
                foreach (KeyValuePair<string, int> player in GameServer.Players)
                {
                    values.Add(MatchRobot(PlayerIOServer.User(player.Key), player.Value));
                }
                return values.ToArray();
            });
        }

        /* The player's name, the robot's name and creator, cost, score, weight, rank (in a match,
           the player's team), level, weapon category, garage slot, robot class, whether it is
           equipped and locked, then its cubes as fought and as built, each after its length. */
        static byte[] MatchRobot(UserStore user, int team)
        {
            uint slot = user.Get(GarageServices.SelectedSlot, 0u);
            List<string> names = GarageServices.Names(user);
            byte[] model = PlayerServices.Machine(user, slot);
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(user.UserId);
                writer.Write(slot < names.Count ? names[(int)slot] : string.Empty);
                writer.Write(user.UserId);
                writer.Write(new byte[2]);
                writer.Write(0f);
                writer.Write((byte)team);
                writer.Write(new byte[2]);
                writer.Write((byte)slot);
                writer.Write(unchecked((byte)RobotClass.unknown));
                writer.Write(new byte[] { 1, 0 });
                writer.Write(model.Length);
                writer.Write(model);
                writer.Write(model.Length);
                writer.Write(model);
                return stream.ToArray();
            }
        }
    }
}
