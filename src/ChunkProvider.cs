/*
 * Handles the KickedFromPlatoon social event by storing a new ChatMessage in PlatoonSession.currentPlatoon
 * and emitting the result of its Clone() to the callback set through Subscribe, not the stored
 * instance.
 */
using Svelto.DataStructures;
using Svelto.ServiceLayer;

internal sealed class ChunkProvider : ActionEmitter<ChatMessage>, ICallbackListener<ChatMessage>, IEntityView, IChunkProvider
{
	public ChunkProvider() { }

	public override SocialServiceLayer.SocialEventCode GetEventCode()
	{
		return SocialServiceLayer.SocialEventCode.KickedFromPlatoon;
	}

	protected override void HandleEvent(ExitGames.Client.Photon.EventData eventData)
	{
		PlatoonSession.currentPlatoon = new ChatMessage();

		Emit((ChatMessage)PlatoonSession.currentPlatoon.Clone());
	}

	internal void Subscribe(System.Action<ChatMessage> callback)
	{
		SetCallback(callback);
	}
}
