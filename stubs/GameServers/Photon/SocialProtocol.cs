/* Stand-in for the social server's wire values beside SocialServiceLayer.SocialOperationCode:
 * parameter keys, event codes, platoon member roles, friend statuses and the failure code, as the
 * client reads them (Param, SocialEventCode, CubeEntry.MemberRole, FriendStatus,
 * ServerErrorCode). */
namespace GameServers
{
    public static class SocialProtocol
    {
        // Parameter keys.
        public const byte User = 1;
        public const byte Online = 2;
        public const byte Status = 3;
        public const byte IdealLobby = 14;
        public const byte Platoon = 16;
        public const byte Inviter = 17;
        public const byte Members = 18;
        public const byte MemberRoles = 19;
        // The platoon's ideal lobby in the platoon replies (Param.LEADER); the platoon's leader goes
        // under Inviter there.
        public const byte PlatoonLobby = 20;
        public const byte Settings = 30;

        // Event codes.
        public const byte FriendStatusUpdate = 0;
        public const byte FriendInviteAccepted = 1;
        public const byte FriendInviteReceived = 3;
        public const byte FriendInviteCancelled = 4;
        public const byte FriendRemoved = 5;
        public const byte FriendInviteDeclined = 6;
        public const byte FriendChatStarted = 8;
        public const byte PlatoonInviteReceived = 10;
        public const byte PlatoonInviteCancelled = 11;
        public const byte PlatoonMemberAdded = 12;
        public const byte PlatoonMemberStatusChanged = 13;
        public const byte KickedFromPlatoon = 14;
        public const byte PlatoonDisbanded = 15;
        public const byte PlatoonIdealLobbyChanged = 16;
        public const byte PlatoonMemberLeft = 17;
        public const byte PlatoonMemberRemoved = 18;

        // Platoon member roles (CubeEntry.MemberRole), sent as int.
        public const int RoleReady = 0;
        public const int RoleInvited = 2;

        // Friend statuses (FriendStatus), sent as byte.
        public const byte InviteSent = 0;
        public const byte InvitePending = 1;
        public const byte Accepted = 2;

        // The return code of a failed operation (ServerErrorCode.UNEXPECTED_ERROR), and of one
        // naming a user with no account (ServerErrorCode.INVALID_USERNAME).
        public const short UnexpectedError = 1;
        public const short InvalidUsername = 2;
    }
}
