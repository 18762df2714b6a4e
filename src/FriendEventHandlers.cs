/*
 * Handlers of the social server's friend events that change who is on the player's friend list:
 * an invite received, an invite the other player cancelled or declined, a friend who removed the
 * player, the whole list sent again, and a friend who opened a private chat. Each updates the
 * session's list (PlatoonSession.friendList) and hands it on with the other player's name.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using SocialServiceLayer;

internal sealed class FriendInviteReceivedHandler : ActionEmitter<LabeledItems>, FriendsUpdatedMessage
{
    public override SocialEventCode GetEventCode()
    {
        return SocialEventCode.FriendInviteReceived;
    }

    protected override void HandleEvent(EventData eventData)
    {
        string friendName = (string)eventData.Parameters[1];
        FriendEntry friend = new FriendEntry(friendName, FriendStatus.InvitePending);
        friend.SetOnline((bool)eventData.Parameters[2]);
        List<FriendEntry> friends = FriendList.Get();
        friends.RemoveAll(entry => entry.GetName() == friendName);
        friends.Add(friend);
        Emit(new LabeledItems(friendName, friends.AsReadOnly()));
    }
}

internal sealed class FriendInviteCancelledHandler : ActionEmitter<LabeledItems>, IUserProvider
{
    public override SocialEventCode GetEventCode()
    {
        return SocialEventCode.FriendInviteCancelled;
    }

    protected override void HandleEvent(EventData eventData)
    {
        Emit(FriendList.Remove((string)eventData.Parameters[1]));
    }
}

internal sealed class FriendRemovedHandler : ActionEmitter<LabeledItems>, IRankProvider
{
    public override SocialEventCode GetEventCode()
    {
        return SocialEventCode.FriendRemoved;
    }

    protected override void HandleEvent(EventData eventData)
    {
        Emit(FriendList.Remove((string)eventData.Parameters[1]));
    }
}

internal sealed class FriendInviteDeclinedHandler : ActionEmitter<LabeledItems>, IPlayerStateProvider
{
    public override SocialEventCode GetEventCode()
    {
        return SocialEventCode.FriendInviteDeclined;
    }

    protected override void HandleEvent(EventData eventData)
    {
        Emit(FriendList.Remove((string)eventData.Parameters[1]));
    }
}

internal sealed class FriendListUpdatedHandler : ActionEmitter<IList<FriendEntry>>, IConfigProvider
{
    public override SocialEventCode GetEventCode()
    {
        return SocialEventCode.FriendListUpdated;
    }

    protected override void HandleEvent(EventData eventData)
    {
        PlatoonSession.friendList = FriendList.Read(eventData.Parameters);
        Emit(PlatoonSession.friendList.AsReadOnly());
    }
}

internal sealed class FriendChatStartedHandler : ActionEmitter<string>, IScoreProvider
{
    public override SocialEventCode GetEventCode()
    {
        return SocialEventCode.FriendChatStarted;
    }

    protected override void HandleEvent(EventData eventData)
    {
        Emit((string)eventData.Parameters[1]);
    }
}

/// <summary>The session's friend list as the friend events and requests change it.</summary>
internal static class FriendList
{
    internal static List<FriendEntry> Get()
    {
        if (PlatoonSession.friendList == null)
        {
            PlatoonSession.friendList = new List<FriendEntry>();
        }
        return PlatoonSession.friendList;
    }

    internal static LabeledItems Remove(string friendName)
    {
        List<FriendEntry> friends = Get();
        friends.RemoveAll(entry => entry.GetName() == friendName);
        return new LabeledItems(friendName, friends.AsReadOnly());
    }

    /// <summary>Reads a list sent as names (1), online flags (2) and statuses (3).</summary>
    internal static List<FriendEntry> Read(Dictionary<byte, object> parameters)
    {
        string[] names = (string[])parameters[1];
        bool[] online = (bool[])parameters[2];
        byte[] statuses = (byte[])parameters[3];
        List<FriendEntry> friends = new List<FriendEntry>();
        for (int i = 0; i < names.Length; i++)
        {
            FriendEntry friend = new FriendEntry(names[i], (FriendStatus)statuses[i]);
            friend.SetOnline(online[i]);
            friends.Add(friend);
        }
        return friends;
    }
}
