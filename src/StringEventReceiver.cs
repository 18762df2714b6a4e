/*
 * Handles Photon events with code 1 by passing the string stored under parameter 2 to Emit.
 */
using ExitGames.Client.Photon;

internal sealed class StringEventReceiver : ActionSlot<string>, ICallbackListener<string>, ICallbackHandler<string>, IEntityView, DevMessageKind
{
	public override int EventCode()
	{
		return 1;
	}

	protected override void HandleEvent(EventData photonEvent)
	{
		string text = (string)photonEvent.Parameters[2];
		Emit(text);
	}
}
