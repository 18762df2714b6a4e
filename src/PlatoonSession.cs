/*
 * What the social server last told this client, kept for the whole session: the friend list
 * (friendList), the social settings (socialSettings), the platoon (currentPlatoon) and the players whose platoon invites are
 * pending (pendingInvites). Each is null until first loaded. The other names are the same values under the
 * names some callers use.
 */
using System.Collections.Generic;

internal static class PlatoonSession
{
    internal static List<FriendEntry> friendList;

    internal static Dictionary<string, object> socialSettings;

    internal static ChatMessage currentPlatoon;

    internal static List<string> pendingInvites;

    internal static List<FriendEntry> friends
    {
        get { return friendList; }
        set { friendList = value; }
    }

    internal static List<FriendEntry> FriendEntries
    {
        get { return friendList; }
        set { friendList = value; }
    }

    internal static Dictionary<string, object> RemotePlayerSocialSettings
    {
        get { return socialSettings; }
        set { socialSettings = value; }
    }

    internal static ChatMessage MyPlatoon
    {
        get { return currentPlatoon; }
        set { currentPlatoon = value; }
    }

    internal static ChatMessage Platoon
    {
        get { return currentPlatoon; }
        set { currentPlatoon = value; }
    }

    internal static ChatMessage platoon
    {
        get { return currentPlatoon; }
        set { currentPlatoon = value; }
    }

    internal static ChatMessage SelfUser
    {
        get { return currentPlatoon; }
        set { currentPlatoon = value; }
    }

    internal static List<string> PlatoonInvitations
    {
        get { return pendingInvites; }
        set { pendingInvites = value; }
    }

    internal static List<string> PlayersToInvite
    {
        get { return pendingInvites; }
        set { pendingInvites = value; }
    }

    internal static List<string> Platoons
    {
        get { return pendingInvites; }
        set { pendingInvites = value; }
    }
}
