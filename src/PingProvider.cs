/*
 * Listens for the platoon-disbanded social event. When its parameter 16 matches the local user's
 * current platoon id, it replaces the session's self user with a new ChatMessage and emits a clone
 * of it to the callback registered through Subscribe.
 */
using ExitGames.Client.Photon;
using System;

internal sealed class PingProvider : ActionEmitter<ChatMessage>, IPingProvider, ICallbackListener<ChatMessage>, IEntityView
{
	public override SocialServiceLayer.SocialEventCode GetEventCode()
	{
		return SocialServiceLayer.SocialEventCode.PlatoonDisbanded;
	}

	protected override void HandleEvent(EventData eventData)
	{
		string text = (string)eventData.Parameters[16];
		if (PlatoonSession.SelfUser.IsInPlatoon() && PlatoonSession.SelfUser.GetPlatoonId() == text)
		{
			PlatoonSession.SelfUser = new ChatMessage();
			Emit((ChatMessage)PlatoonSession.SelfUser.Clone());
		}
	}

	internal void Subscribe(Action<ChatMessage> action)
	{
		SetCallback(action);
	}
}
