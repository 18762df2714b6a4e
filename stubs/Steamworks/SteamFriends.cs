/* Stand-in for Steamworks.NET's SteamFriends: without the Steam client the overlay never opens. */
namespace Steamworks
{
    public static class SteamFriends
    {
        public static void ActivateGameOverlayToWebPage(string url)
        {
        }
    }
}
