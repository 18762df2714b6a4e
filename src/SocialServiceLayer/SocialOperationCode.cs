/*
 * Byte operation codes for friend, platoon, settings and chat requests, set out in numbered
 * blocks.
 */
namespace SocialServiceLayer
{
    public enum SocialOperationCode : byte
    {
        InviteFriend,
        AcceptFriend,
        DeclineFriend,
        RemoveFriend,
        RequestFriendList,
        CancelInvite,
        /// <summary>
        /// Blocks start at 10, 16, 24 and 30, which leaves 6 to 9, 15, 21 to 23 and 26 to 29
        /// unused.
        /// </summary>
        InviteToPlatoon = 10,
        AcceptPlatoonInvite,
        DeclinePlatoonInvite,
        LeavePlatoon,
        KickFromPlatoon,
        SetPlatoonIdealLobby = 16,
        SetPlatoonMemberStatus,
        GetPlatoonData,
        GetPlatoonInvites,
        DeclineAllPlatoonInvites,
        GetSettings = 24,
        SetSetting,
        StartFriendChat = 30
    }
}
