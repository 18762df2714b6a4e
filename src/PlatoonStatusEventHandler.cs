/// <summary>
/// Handles the platoon-member-status-changed social event. It reads a member id string and a role
/// from Photon event parameters 1 and 3. If a platoon exists, it updates that member's role. In
/// every case it then emits a clone of the current platoon as a ChatMessage.
/// </summary>
internal sealed class PlatoonStatusEventHandler : ActionEmitter<ChatMessage>, ICallbackListener<ChatMessage>, IModuleProvider, IEntityView
{
    public override SocialServiceLayer.SocialEventCode GetEventCode() { return SocialServiceLayer.SocialEventCode.PlatoonMemberStatusChanged; }
    protected override void HandleEvent(ExitGames.Client.Photon.EventData aux)
    {
        var matchId = (string)aux.Parameters[1];
        // The role arrives boxed as an int and is unboxed before the enum cast, so a boxed value
        // of any other type throws.
        var role = (CubeEntry.MemberRole)(int)aux.Parameters[3];

        if (PlatoonSession.currentPlatoon.HasPlatoon())
        {
            PlatoonSession.currentPlatoon.SetMemberRole(matchId, role);
        }

        Emit((ChatMessage)PlatoonSession.currentPlatoon.Clone());
    }

    internal void SetListener(System.Action<ChatMessage> a) { SetCallback(a); }
}
