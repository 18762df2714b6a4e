/*
 * What the social server last told this client, kept for the whole session: the friend list
 * (knr), the social settings (kns), the platoon (knt) and the players whose platoon invites are
 * pending (knu). Each is null until first loaded. The other names are the same values under the
 * names some callers use.
 */
using System.Collections.Generic;

internal static class PlatoonSession
{
    internal static List<FriendEntry> knr;

    internal static Dictionary<string, object> kns;

    internal static ChatMessage knt;

    internal static List<string> knu;

    internal static List<FriendEntry> friends
    {
        get { return knr; }
        set { knr = value; }
    }

    internal static List<FriendEntry> FriendEntries
    {
        get { return knr; }
        set { knr = value; }
    }

    internal static Dictionary<string, object> RemotePlayerSocialSettings
    {
        get { return kns; }
        set { kns = value; }
    }

    internal static ChatMessage MyPlatoon
    {
        get { return knt; }
        set { knt = value; }
    }

    internal static ChatMessage Platoon
    {
        get { return knt; }
        set { knt = value; }
    }

    internal static ChatMessage platoon
    {
        get { return knt; }
        set { knt = value; }
    }

    internal static ChatMessage SelfUser
    {
        get { return knt; }
        set { knt = value; }
    }

    internal static List<string> PlatoonInvitations
    {
        get { return knu; }
        set { knu = value; }
    }

    internal static List<string> PlayersToInvite
    {
        get { return knu; }
        set { knu = value; }
    }

    internal static List<string> Platoons
    {
        get { return knu; }
        set { knu = value; }
    }
}
