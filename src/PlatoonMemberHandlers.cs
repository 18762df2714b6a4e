/*
 * Handlers of the social server's events about a member who is no longer in the player's
 * platoon: one who left or declined the invite, and one the leader removed. Each takes the member
 * out of the session's platoon (PlatoonSession.currentPlatoon) and hands on a copy of it.
 */
using ExitGames.Client.Photon;
using SocialServiceLayer;

internal sealed class PlatoonMemberLeftHandler : ActionEmitter<ChatMessage>, IStateProvider
{
    public override SocialEventCode GetEventCode()
    {
        return SocialEventCode.PlatoonMemberLeft;
    }

    protected override void HandleEvent(EventData eventData)
    {
        PlatoonSession.currentPlatoon.RemoveMember((string)eventData.Parameters[1]);
        Emit((ChatMessage)PlatoonSession.currentPlatoon.Clone());
    }
}

internal sealed class PlatoonMemberRemovedHandler : ActionEmitter<ChatMessage>, IEquipmentProvider
{
    public override SocialEventCode GetEventCode()
    {
        return SocialEventCode.PlatoonMemberRemoved;
    }

    protected override void HandleEvent(EventData eventData)
    {
        PlatoonSession.currentPlatoon.RemoveMember((string)eventData.Parameters[1]);
        Emit((ChatMessage)PlatoonSession.currentPlatoon.Clone());
    }
}
