/*
 * Reacts to a PlatoonMemberAdded social event by adding the player id at parameter 1 to the local
 * platoon as Invited and emitting MyPlatoon.Clone() to the callback set through Subscribe.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

sealed class PlatoonMemberAddedHandler : ActionEmitter<ChatMessage>, ICallbackListener<ChatMessage>, IEntityView, IPlatoonSubscriber
{
	public override SocialServiceLayer.SocialEventCode GetEventCode()
	{
		return SocialServiceLayer.SocialEventCode.PlatoonMemberAdded;
	}

	protected override void HandleEvent(EventData eventData)
	{
		string text = (string)((Dictionary<byte, object>)eventData.Parameters)[1];
		PlatoonSession.MyPlatoon.AddMember(new CubeEntry(text, CubeEntry.MemberRole.Invited));
		Emit((ChatMessage)PlatoonSession.MyPlatoon.Clone());
	}

	internal void Subscribe(Action<ChatMessage> callback)
	{
		SetCallback(callback);
	}
}
