/*
 * Controls a depot object that starts hidden and is shown on demand. Start registers it with
 * CubeDepotRegistry, then hides it. Show activates the object, tells a child CubeDepotLayout to
 * show if one exists, and logs an analytics event. Hide only deactivates, and isActive mirrors the
 * last call.
 */
using Mothership;
using Svelto.IoC;
using UnityEngine;

public sealed class CubeDepot : MonoBehaviour
{
	private bool isActive;

	private CubeDepotRegistry depotRegistry;

	private ICubeDepotData depotData;

	private IWallet wallet;

	public CubeDepot()
	{
	}

	[Inject]
	internal CubeDepotRegistry DepotRegistry
	{
		private get
		{
			return depotRegistry;
		}
		set
		{
			depotRegistry = value;
		}
	}

	[Inject]
	internal ICubeDepotData DepotData
	{
		private get
		{
			return depotData;
		}
		set
		{
			depotData = value;
		}
	}

	[Inject]
	internal IWallet Wallet
	{
		private get
		{
			return wallet;
		}
		set
		{
			wallet = value;
		}
	}

	private void Start()
	{
		DepotRegistry.Cube = this;
		// Start runs only once, so later Show and Hide calls never re-register or re-hide.
		Hide();
	}

	public void Show()
	{
		isActive = true;
		gameObject.SetActive(true);
		// Looked up after activation, because the child is only found once the object is active.
		CubeDepotLayout componentInChildren = gameObject.GetComponentInChildren<CubeDepotLayout>();
		if (componentInChildren != null)
		{
			componentInChildren.ShowCubeDepot();
		}
		AnalyticsEvents.LogSettingsOpened();
	}

	public void Hide()
	{
		isActive = false;
		gameObject.SetActive(false);
	}

	public bool IsActive()
	{
		return isActive;
	}
}
