/*
 * Runs the start-up sequence as a coroutine once the framework reports it is initialised. It shows
 * a loading screen and blocks keyboard shortcuts. It then waits, step by step, for the garage and
 * its data, the rewards, a transition in, the rewards screen, the level-up screen, a transition
 * out, an optional rating popup and any pending error dialogs. Each condition is polled once per
 * run of the task. Only after all of these does it unlock input, allow all shortcuts, notify the
 * injected presenters and run the registered startup callbacks.
 */
using Svelto.Context;
using Svelto.Factories;
using Svelto.IoC;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

internal sealed class FrameworkStartup : IWaitForFrameworkInitialization
{
	private GameObject loadingScreen;

	[Inject]
	internal IRewardsPresenter LevelLoader
	{
		private get;
		set;
	}

	[Inject]
	internal GarageController InputLock
	{
		private get;
		set;
	}

	[Inject]
	internal IGameObjectFactory ObjectFactory
	{
		private get;
		set;
	}

	[Inject]
	internal ICursorMode CursorModes
	{
		private get;
		set;
	}

	[Inject]
	internal GuiScreenController ShortcutManager
	{
		private get;
		set;
	}

	[Inject]
	internal PlatoonInvitePopupPresenter SessionManager
	{
		private get;
		set;
	}

	[Inject]
	internal TeleportCooldownDialog PersistenceStore
	{
		private get;
		set;
	}

	[Inject]
	internal TransitionController TransitionHandler
	{
		private get;
		set;
	}

	[Inject]
	internal RateYourRobotController PopupQueue
	{
		private get;
		set;
	}

	[Inject]
	internal ErrorDialogPresenter InteractionGate
	{
		private get;
		set;
	}

	[Inject]
	internal LevelUpPresenter OverlayController
	{
		private get;
		set;
	}

	[Inject]
	internal PlayerStatsController AnalyticsTracker
	{
		private get;
		set;
	}

	[Inject]
	internal ConfigStore ConfigProvider
	{
		private get;
		set;
	}

	/// <summary>
	/// Starts as an empty delegate, so it can be invoked without a null check even after every
	/// callback has been removed.
	/// </summary>
	private Action startupCallbacks = delegate
	{
	};

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RegisterStartupCallback(Action finishedLoading)
	{
		startupCallbacks += finishedLoading;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void UnregisterStartupCallback(Action finishedLoading)
	{
		startupCallbacks -= finishedLoading;
	}

	public void OnFrameworkInitialized()
	{
		// Running the sequence as a task lets it span many frames instead of blocking
		// initialisation.
		TaskRunner.Instance.Run(RunStartupSequence(), true);
	}

	private IEnumerator RunStartupSequence()
	{
		CreateLoadingScreen();
		InputLock.SetDidEnter(true);
		ShortcutManager.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);
		// Each wait loop yields null, which resumes the same check on the task's next step.
		while (!InputLock.IsGarageReady())
		{
			yield return null;
		}
		InputLock.FetchGarageData();
		while (InputLock.IsFetchingData())
		{
			yield return null;
		}
		LevelLoader.LoadRewards();
		while (!LevelLoader.IsLoaded())
		{
			yield return null;
		}
		// Level-up data is requested here, well before use, and the IsReady loop further down
		// waits for it to arrive.
		OverlayController.RequestLevelUpData();
		TransitionHandler.TransitionIn();
		while (!TransitionHandler.HasTransitionEnded())
		{
			yield return null;
		}
		// The loading screen is destroyed only after the transition in has finished, so it stays
		// visible until then.
		DestroyLoadingScreen();
		LevelLoader.ShowRewardsScreen();
		while (LevelLoader.IsWidgetActive())
		{
			yield return null;
		}
		while (!OverlayController.IsReady())
		{
			yield return null;
		}
		OverlayController.ShowLevelUp();
		while (OverlayController.IsWidgetActive())
		{
			yield return null;
		}
		TransitionHandler.TransitionOut();
		while (!TransitionHandler.HasTransitionEnded())
		{
			yield return null;
		}
		// The rating popup is offered only when AppFlags reports multiplayer.
		if (AppFlags.IsMultiplayer())
		{
			PopupQueue.ShowRatingPopup();
			while (PopupQueue.IsPopupVisible())
			{
				yield return null;
			}
		}
		// TryShowPendingError is called again once each dialog reports ready, so queued errors
		// show one after another until it returns false.
		while (InteractionGate.TryShowPendingError())
		{
			while (!InteractionGate.IsReady())
			{
				yield return null;
			}
		}
		// The input lock and shortcut mode set at the start are undone only here, so a step that
		// never completes leaves shortcuts blocked.
		InputLock.SetDidEnter(false);
		ShortcutManager.SetShortCutMode(ShortCutMode.AllShortCuts);
		SessionManager.MarkReady();
		PersistenceStore.Activate();
		ShortcutManager.InitTopBar();
		// Callbacks run once, at the very end, after every screen and dialog above has closed.
		startupCallbacks();
	}

	private void CreateLoadingScreen()
	{
		// The loading screen is built by the injected factory from a resolved resource name,
		// renamed, shown, and a free cursor mode is pushed.
		loadingScreen = ObjectFactory.Build(StringResolver.ResolveString(85315268));
		loadingScreen.name = StringResolver.ResolveString(85289856);
		loadingScreen.SetActive(value: true);
		CursorModes.PushFreeMode();
	}

	private void DestroyLoadingScreen()
	{
		UnityEngine.Object.Destroy(loadingScreen);
	}
}
