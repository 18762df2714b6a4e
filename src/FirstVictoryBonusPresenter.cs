/*
 * Shows or hides a first-victory bonus view in response to garage and screen events. Subscriptions
 * are made only after the garage data has been fetched, and SetView must have supplied the view
 * before any of those events fire. UnsubscribeEvents removes every subscription, the garage one
 * included.
 */
using Svelto.IoC;

sealed class FirstVictoryBonusPresenter : ComponentBase2
{
	FirstVictoryBonusView _statisticsDisplay;

	IdleEngine _screenEventSource;

	GuiScreenController _guiScreens;

	GarageController _viewFlow;

	GarageSlotController _playerEvents;

	[Inject]
	internal IdleEngine ScreenEventSource
	{
		private get
		{
			return _screenEventSource;
		}
		set
		{
			_screenEventSource = value;
		}
	}

	[Inject]
	internal GuiScreenController GuiScreens
	{
		private get
		{
			return _guiScreens;
		}
		set
		{
			_guiScreens = value;
		}
	}

	[Inject]
	internal GarageController ViewFlow
	{
		private get
		{
			return _viewFlow;
		}
		set
		{
			_viewFlow = value;
		}
	}

	[Inject]
	internal GarageSlotController PlayerEvents
	{
		private get
		{
			return _playerEvents;
		}
		set
		{
			_playerEvents = value;
		}
	}

	public void SetView(FirstVictoryBonusView displayer)
	{
		_statisticsDisplay = displayer;
	}

	public void OnDependenciesInjected()
	{
		ViewFlow.AddOnGarageDataFetched(SubscribeEvents);
	}

	private void HideDisplayer()
	{
		_statisticsDisplay.Hide();
	}

	private void ShowDisplayer()
	{
		// The view appears only when no modal, the chat or the level rewards screen is open, the
		// screen event source is inactive and the current slot can be rewarded; every other case
		// hides it, so each call leaves the view in a definite state.
		if (GuiScreens.GetOpenModal() == global::GuiScreens.None || GuiScreens.GetOpenModal() == global::GuiScreens.Chat || GuiScreens.GetOpenModal() == global::GuiScreens.LevelRewards)
		{
			if (!ScreenEventSource.IsActive() && ViewFlow.CurrentCubeSlotCanBeRewarded())
			{
				_statisticsDisplay.Show();
				return;
			}
		}
		_statisticsDisplay.Hide();
	}

	private void SubscribeEvents()
	{
		ScreenEventSource.AddOnActivated(HideDisplayer);
		ScreenEventSource.AddOnDeactivated(ShowDisplayer);
		PlayerEvents.AddOnFinished(HideDisplayer);
		PlayerEvents.AddOnRewardUnavailable(HideDisplayer);
		PlayerEvents.AddOnRewardReady(ShowDisplayer);
	}

	public void UnsubscribeEvents()
	{
		ViewFlow.RemoveOnGarageDataFetched(SubscribeEvents);
		ScreenEventSource.RemoveOnActivated(HideDisplayer);
		ScreenEventSource.RemoveOnDeactivated(ShowDisplayer);
		PlayerEvents.RemoveOnFinished(HideDisplayer);
		PlayerEvents.RemoveOnRewardUnavailable(HideDisplayer);
		PlayerEvents.RemoveOnRewardReady(ShowDisplayer);
	}
}
