/*
 * Handles the social event for a cancelled platoon invite. It reads the friend's name from the
 * event, drops that name from the session's pending invite list, and emits the name with the
 * remaining list, or with null when no list exists.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Svelto.DataStructures;

internal sealed class PlatoonInviteEventHandler : ActionEmitter<string, string[]>, ICallbackRegistrar<string, string[]>, IEntityView, IPlatoonNotifier
{
    private const byte InvitedFriendParameter = 17;

    public override SocialServiceLayer.SocialEventCode GetEventCode() { return SocialServiceLayer.SocialEventCode.PlatoonInviteCancelled; }

    protected override void HandleEvent(EventData eventData)
    {
        var invitedFriend = (string)eventData.Parameters[InvitedFriendParameter];
        
        if (PlatoonSession.PlayersToInvite != null)
        {
            if (PlatoonSession.PlayersToInvite.Contains(invitedFriend))
                PlatoonSession.PlayersToInvite.Remove(invitedFriend);
            Emit(invitedFriend, PlatoonSession.PlayersToInvite.ToArray());
        }
        else
            Emit(invitedFriend, null);
    }
    
    /// <summary>
    /// The explicit interface method forwards the callback to the base emitter's SetCallback.
    /// </summary>
    void ICallbackRegistrar<string, string[]>.SetCallBack(System.Action<string, string[]> callback)
    {
        SetCallback(callback);
    }
}
