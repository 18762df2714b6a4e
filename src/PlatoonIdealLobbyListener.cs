/*
 * Handles the platoon ideal lobby changed social event. Parameter 14 of the event is read as a
 * string and stored on the current platoon. The platoon's Clone result is then emitted to the
 * callback registered through Subscribe.
 */
using System;
using ExitGames.Client.Photon;
using SocialServiceLayer;

internal sealed class PlatoonIdealLobbyListener : ActionEmitter<ChatMessage>, ICallbackListener<ChatMessage>, IEntityView, ILoginProvider {
    public PlatoonIdealLobbyListener() {
    }

    public override SocialEventCode GetEventCode() {
        return SocialEventCode.PlatoonIdealLobbyChanged;
    }

    protected override void HandleEvent(EventData eventData) {
        string message = (string) eventData.Parameters[14];
        PlatoonSession.currentPlatoon.SetIdealLobby(message);
        this.Emit((ChatMessage) PlatoonSession.currentPlatoon.Clone());
    }

    internal void Subscribe(Action<ChatMessage> callback) {
        this.SetCallback(callback);
    }
}
