/* Stand-in for Steamworks.NET's SteamAPI: no Steam client runs on this machine, so Init fails. */
namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init()
        {
            return false;
        }
    }
}
