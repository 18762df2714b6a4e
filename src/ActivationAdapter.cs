/*
 * Adapts a purchase flow to a service interface: GetState starts the purchase and marks it open,
 * IsReady cancels it and marks it closed, and IsActive reports that flag.
 */
using Mothership;

internal sealed class ActivationAdapter : IServiceBase
{
	private SteamPurchaseFlow _dialogSystem;

	private bool currentlyOpen;

	public ActivationAdapter(SteamPurchaseFlow dialogSystem)
	{
		_dialogSystem = dialogSystem;
	}

	public ScreenResult GetState()
	{
		_dialogSystem.StartPurchase();
		currentlyOpen = true;
		return ScreenResult.Opened;
	}

	public bool IsReady()
	{
		_dialogSystem.CancelPurchase();
		currentlyOpen = false;
		return true;
	}

	public bool IsActive()
	{
		return currentlyOpen;
	}
}
