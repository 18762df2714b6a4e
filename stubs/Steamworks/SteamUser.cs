/* Stand-in for Steamworks.NET's SteamUser: nobody is logged on to Steam, so the id is the empty one. */
namespace Steamworks
{
    public static class SteamUser
    {
        public static bool BLoggedOn()
        {
            return false;
        }

        public static CSteamID GetSteamID()
        {
            return new CSteamID(0UL);
        }
    }
}
