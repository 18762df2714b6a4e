/* Stand-in for Steamworks.NET's SteamUtils and ENotificationPosition: there is no overlay to place. */
namespace Steamworks
{
    public enum ENotificationPosition
    {
        k_EPositionTopLeft = 0,
        k_EPositionTopRight = 1,
        k_EPositionBottomLeft = 2,
        k_EPositionBottomRight = 3
    }

    public static class SteamUtils
    {
        public static void SetOverlayNotificationPosition(ENotificationPosition position)
        {
        }
    }
}
