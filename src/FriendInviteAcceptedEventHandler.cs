/*
 * Handles the social server's friend-invite-accepted event. It marks the matching friend in the
 * shared session list as accepted, then emits the friend's name with a read-only view of that live
 * list to the registered callback.
 */
using System;
using ExitGames.Client.Photon;
using SocialServiceLayer;

internal sealed class FriendInviteAcceptedEventHandler : ActionEmitter<LabeledItems>, ICallbackListener<LabeledItems>, IEntityView, FriendInviteMessage
{
    public override SocialEventCode GetEventCode()
    {
        return SocialEventCode.FriendInviteAccepted;
    }

    protected override void HandleEvent(EventData eventData)
    {
        string friendName = (string)eventData.Parameters[1];

        // Find returns null when no friend has that name, and the event is still emitted in that
        // case.
        FriendEntry friend = PlatoonSession.friends.Find(entry => entry.GetName() == friendName);
        if (friend != null)
        {
            friend.SetStatus(FriendStatus.Accepted);
            friend.SetIsAccepted(true);
        }

        LabeledItems inviteInfo = new LabeledItems(friendName, PlatoonSession.friends.AsReadOnly());
        Emit(inviteInfo);
    }

    internal void AddInviteListener(Action<LabeledItems> onInviteAccepted)
    {
        SetCallback(onInviteAccepted);
    }
}
