/*
 * Byte codes of the events the social server raises to a connected player: friend events from 0,
 * platoon events from 10. Each social event handler answers one of them.
 */
namespace SocialServiceLayer
{
    public enum SocialEventCode : byte
    {
        FriendStatusUpdate,
        FriendInviteAccepted,
        FriendCount,
        FriendInviteReceived,
        FriendInviteCancelled,
        FriendRemoved,
        FriendInviteDeclined,
        FriendListUpdated,
        FriendChatStarted,
        PlatoonInviteReceived = 10,
        PlatoonInviteCancelled,
        PlatoonMemberAdded,
        PlatoonMemberStatusChanged,
        KickedFromPlatoon,
        PlatoonDisbanded,
        PlatoonIdealLobbyChanged,
        PlatoonMemberLeft,
        PlatoonMemberRemoved
    }
}
