/* Stand-in of the services the login path asks for: the version check, anti-cheat validation,
   maintenance state, user data, bandwidth test, the token for the lobby server and the capacity
   of chat rooms. The server's own settings are the plain fields below. */
using System;

namespace GameServers
{
    public static class LoginServices
    {
        /* The oldest client build the server accepts: the build that ships (src/Resources). */
        public static int RequiredClientVersion = 1;

        /* Whether the game is open (false: closed for maintenance, with MaintenanceText). */
        public static bool GameOpen = true;

        public static string MaintenanceText = string.Empty;

        /* The graphics quality level the bandwidth test advises. */
        public static int QualityLevel = 0;

        /* How many users a chat room holds. */
        public static int ChatRoomCapacity = 100;

        internal static void Register()
        {
            // version and A/B test: version, test name, test group
            MessageRouter.Add("GetVersionAndABTest", call => new object[] { RequiredClientVersion, string.Empty, 0 });
            // anti-cheat validation: the reply type alone says it passed
            MessageRouter.Add(85251129, call => new object[0]);
            MessageRouter.Add("MaintenanceMode", call => new object[] { GameOpen, MaintenanceText });
            // obsolete cubes pending, placed-not-owned pending, error title, error body, tracking enabled
            MessageRouter.Add("GetUserData", call => new object[] { false, false, string.Empty, string.Empty, false });
            // the graphics quality level advised after the bandwidth test
            MessageRouter.Add("BandwidthQuality", call => new object[] { QualityLevel });
            // the token the lobby server is joined with
            MessageRouter.Add(85270441, call => new object[] { LobbyToken(call.User) });
            MessageRouter.Add(85269140, call => new object[] { ChatRoomCapacity });
        }

        /* The lobby token of a user; the user a token belongs to is found with PlayerIOServer.UserOfToken. */
        static string LobbyToken(UserStore user)
        {
            string token = user.Get<string>(LobbyTokenKey, null);
            if (token == null)
            {
                token = Guid.NewGuid().ToString();
                user.Set(LobbyTokenKey, token);
            }
            return token;
        }

        internal const string LobbyTokenKey = "lobbyToken";
    }
}
