/* Stand-in for Steamworks.NET's SteamAPI: no Steam client runs on this machine, so Init fails,
   there are no callbacks to run and nothing to shut down. */
namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init()
        {
            return false;
        }

        public static void RunCallbacks()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
