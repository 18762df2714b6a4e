using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

sealed class PlatoonMemberAddedHandler : ActionEmitter2<ChatMessage>, ICallbackListener<ChatMessage>, IEntityView, IPlatoonSubscriber
{
	public override SocialServiceLayer.SocialEventCode EventCode()
	{
		return SocialServiceLayer.SocialEventCode.PlatoonMemberAdded;
	}

	protected override void OnEvent(EventData eventData)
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
