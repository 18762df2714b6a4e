/*
 * Handles a platoon-invite social event. It reads the inviter from the event, appends that inviter
 * to the session-wide invitation list, and emits the inviter with a snapshot of all pending
 * invitations to the registered callback.
 */
using ExitGames.Client.Photon;
using System;
using System.Collections.Generic;
using SocialServiceLayer;

internal sealed class PlatoonInviteHandler : ActionEmitter<string, string[]>, ICallbackRegistrar<string, string[]>, IEntityView, IHandleProvider
{
    public override SocialEventCode GetEventCode()
    {
        return SocialEventCode.PlatoonInviteReceived;
    }

    protected override void HandleEvent(EventData eventData)
    {
        // Parameter key 17 is read as the inviter's name and cast to string.
        string inviter = (string)eventData.Parameters[17];

        // The list is created on the first invite. Duplicates are not filtered, so repeat invites
        // from one inviter appear twice.
        if (PlatoonSession.PlatoonInvitations == null)
            PlatoonSession.PlatoonInvitations = new List<string>();

        PlatoonSession.PlatoonInvitations.Add(inviter);

        // ToArray hands listeners a copy, so later invites don't change arrays already emitted.
        Emit(inviter, PlatoonSession.PlatoonInvitations.ToArray());
    }

    void ICallbackRegistrar<string, string[]>.SetCallBack(Action<string, string[]> h)
    {
        SetCallback(h);
    }
}
