/*
 * Redeems promo codes through one of two service requests. If the upper-case code matches the
 * resolved pattern, the upper-case code goes to the platform promo request; any other code goes to
 * the promo-code request as typed. Service errors on either path show an error window and then
 * call onFailure. On success, both paths start the refresh chain and then call onSuccess. The
 * platform path also logs an analytics event, and the promo path fails when the server's status is
 * not ready.
 */
using System;
using System.Text.RegularExpressions;
using Mothership;
using Svelto.ServiceLayer;

internal sealed class PromoCodeController
{
	private IServiceRequestFactory requestFactory;

	private IWallet wallet;

	private GarageController squad;

	private PremiumTimer loadingOverlay;

	private ICubeInventory unlocks;

	private TechTreeScreen game;

	private FrameSource profileData;

	private ScreenEventSource shop;

	private IUnlockedItemsData unlockedItems;

	private readonly Regex platformCodePattern = new Regex(StringResolver.ResolveString(85252836));

	private static Action closeErrorAction;

	[Svelto.IoC.Inject]
	internal IServiceRequestFactory RequestFactory
	{
		private get
		{
			return requestFactory;
		}
		set
		{
			requestFactory = value;
		}
	}

	[Svelto.IoC.Inject]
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

	[Svelto.IoC.Inject]
	internal GarageController Squad
	{
		private get
		{
			return squad;
		}
		set
		{
			squad = value;
		}
	}

	[Svelto.IoC.Inject]
	internal PremiumTimer LoadingOverlay
	{
		private get
		{
			return loadingOverlay;
		}
		set
		{
			loadingOverlay = value;
		}
	}

	[Svelto.IoC.Inject]
	internal ICubeInventory Unlocks
	{
		private get
		{
			return unlocks;
		}
		set
		{
			unlocks = value;
		}
	}

	[Svelto.IoC.Inject]
	internal TechTreeScreen Game
	{
		private get
		{
			return game;
		}
		set
		{
			game = value;
		}
	}

	[Svelto.IoC.Inject]
	internal FrameSource ProfileData
	{
		private get
		{
			return profileData;
		}
		set
		{
			profileData = value;
		}
	}

	[Svelto.IoC.Inject]
	public ScreenEventSource Shop
	{
		private get
		{
			return shop;
		}
		set
		{
			shop = value;
		}
	}

	[Svelto.IoC.Inject]
	public IUnlockedItemsData UnlockedItems
	{
		private get
		{
			return unlockedItems;
		}
		set
		{
			unlockedItems = value;
		}
	}

	private bool IsPlatformCode(string code)
	{
		return platformCodePattern.IsMatch(code);
	}

	public void Redeem(string code, Action onSuccess, Action onFailure)
	{
		if (IsPlatformCode(code.ToUpperInvariant()))
		{
			var serviceRequest = RequestFactory.Create<IPlatformPromoRequest, string>(code.ToUpperInvariant());
			serviceRequest.SetAnswer(new ServiceAnswer<TimedMessage>(delegate (TimedMessage data)
			{
				OnPlatformCodeRedeemed(data, onSuccess);
			}, delegate (ServiceBehaviour error)
			{
				ShowServiceError(error, onFailure);
			}));
			serviceRequest.Execute();
		}
		else
		{
			var serviceRequest2 = RequestFactory.Create<IPromoCodeRequest, string>(code);
			serviceRequest2.SetAnswer(new ServiceAnswer<ReadyStatus>(delegate (ReadyStatus data)
			{
				OnPromoCodeAnswer(data, onSuccess, onFailure);
			}, delegate (ServiceBehaviour error)
			{
				ShowServiceError(error, onFailure);
			}));
			serviceRequest2.Execute();
		}
	}

	private void OnPlatformCodeRedeemed(TimedMessage message, Action onSuccess)
	{
		string text = message.Text;
		float duration = message.Duration;
		// A positive duration logs a price event with the text and duration; a zero or negative
		// duration logs a design event with only the text.
		if (duration > 0f)
		{
			Analytics.LogBusinessPriceEvent(text, duration);
		}
		else
		{
			Analytics.LogPrefixedDesignEvent(text);
		}
		RefreshAfterRedeem();
		if (onSuccess != null)
		{
			onSuccess();
		}
	}

	private void OnPromoCodeAnswer(ReadyStatus status, Action onSuccess, Action onFailure)
	{
		// A not-ready status shows the server's message under the title for the apply-promo-code
		// operation, with an empty close handler, and then calls onFailure.
		if (status.IsReady())
		{
			RefreshAfterRedeem();
			if (onSuccess != null)
			{
				onSuccess();
			}
		}
		else
		{
			ErrorWindow.ShowErrorWindow(new GenericErrorData(LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ServerOperationCode.APPLY_PROMO_CODE), status.GetMessage(), LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85325092)), delegate
			{
			}), false);
			if (onFailure != null)
			{
				onFailure();
			}
		}
	}

	/// <summary>
	/// The balance and remaining-time refreshes start at once. The profile reset and inventory load
	/// wait for the unlocked-items refresh. Garage validation, the garage-ready hook and the shop
	/// call wait for the inventory load.
	/// </summary>
	private void RefreshAfterRedeem()
	{
		Wallet.RefreshBalance();
		LoadingOverlay.RequestRemainingTime(true);
		UnlockedItems.Refresh(delegate
		{
			ProfileData.ResetValue();
			Unlocks.OnLoaded(delegate
			{
				Squad.ValidateAndSwitchGarage();
				Squad.WhenGarageReady(OnSquadRefreshed);
				Shop.aazf();
			});
		});
	}

	private void ShowServiceError(ServiceBehaviour behaviour, Action onFailure)
	{
		string errorTitle = behaviour.errorTitle;
		string errorBody = behaviour.errorBody;
		string title = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85325092));
		// The no-op close handler is created on first use and kept in the static field, so every
		// instance shares it.
		if (closeErrorAction == null)
		{
			closeErrorAction = DoNothing;
		}
		ErrorWindow.ShowErrorWindow(new GenericErrorData(errorTitle, errorBody, title, closeErrorAction), true);
		if (onFailure != null)
		{
			onFailure();
		}
	}

	private static void DoNothing()
	{
	}

	/// <summary>
	/// Runs once the garage is ready and reloads the current slot with no callback.
	/// </summary>
	private void OnSquadRefreshed()
	{
		Squad.ReloadCurrentSlot(null);
	}
}
