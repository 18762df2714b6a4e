/*
 * Base for social Photon event handlers: subclasses supply the event code, which EventCode narrows
 * to a byte, and HandleEventObject passes on the event as EventData, or null for other types.
 */
using Svelto.DataStructures;
using Svelto.ServiceLayer;
using System;

internal abstract class SocialEventBase:PhotonEventHandlerBase, IEntityView, IDependentLoadable
{
	public abstract SocialServiceLayer.SocialEventCode GetEventCode();

	public object GetEventCodeObject()
	{
		return GetEventCode();
	}

	public override int EventCode()
	{
		return (byte)GetEventCode();
	}

	public void OnReady(System.Action callback)
	{
		onReady = callback;
	}

	protected void InvokeCallback()
	{
		// Throws NullReferenceException unless OnReady stored a callback first.
		onReady();
	}

	System.Action onReady;

	public void HandleEventObject(object eventObject) { HandleEvent(eventObject as ExitGames.Client.Photon.EventData); }
}
