/*
 * Drives a welcome screen shown after login, active only when ABTestHelper reports the test and
 * group named by two resolved strings. On injection it registers a startup callback and sends a
 * forced login request, whose answer sets _loginChecked and _showWelcome. At framework start, if
 * no answer has arrived, it blocks shortcuts, shows a loading screen and waits up to 15 seconds.
 * It then shows the welcome screen, restores shortcuts or reports a connection timeout. Closing
 * the welcome screen switches to the battle countdown and watches screen changes to bring the
 * welcome screen back.
 */
using System;
using System.Collections;
using Svelto.Context;
using Svelto.Factories;
using Svelto.IoC;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;

internal sealed class WelcomeScreenMediator : ComponentBase2, IGuiScreen, IWaitForFrameworkDestruction, Svelto.ES.Legacy.IComponent
{
	Mothership.WelcomeScreen _welcomeScreen;
	/// <summary>
	/// Both the success and the failure answer set this, so it means the login request has
	/// answered, not that it succeeded.
	/// </summary>
	bool _loginChecked;
	bool _showWelcome;
	GameObject _loadingScreen;

	[Inject]
	internal GuiScreenController ScreenService { private get; set; }
	[Inject]
	internal FrameworkStartup ScreenEvents { private get; set; }
	[Inject]
	internal GameModeService GameModeService { private get; set; }
	[Inject]
	internal IServiceRequestFactory ServiceRequestFactory { private get; set; }
	[Inject]
	public InfoScreen ConnectionService { private get; set; }
	[Inject]
	public IGameObjectFactory GameObjectFactory { private get; set; }
	[Inject]
	internal GarageInputGate TopBarService { private get; set; }

	public GuiScreens GetScreen()
	{
		return GuiScreens.WelcomeScreen;
	}

	public TopBarStyle GetTopBarStyle()
	{
		return TopBarStyle.OffScreen;
	}

	public ShortCutMode GetShortCutMode()
	{
		return ShortCutMode.NoKeyboardInputAllowed;
	}

	public bool IsBackEnabled()
	{
		return true;
	}

	public ScreenResult OpenWelcome()
	{
		_welcomeScreen.Open();
		return ScreenResult.Normal;
	}

	public bool TryCloseScreen()
	{
		// Closing finishes in the callback. The listener is registered before the countdown is
		// shown, so any screen change raised by that call reaches onScreenChanged.
		_welcomeScreen.Close(delegate
		{
			if (_showWelcome)
			{
				ScreenService.AddScreenChangedListener(onScreenChanged);
				ScreenService.ShowScreen(GuiScreens.BattleCountdown, GuiInputType.Toggle);
			}
		});
		return false;
	}

	public bool IsScreenReady()
	{
		if (_welcomeScreen == null)
		{
			return false;
		}
		return _welcomeScreen.IsReady();
	}

	public void OnDependenciesInjected()
	{
		if (ABTestHelper.GetActiveTestName() == StringResolver.ResolveString(85274050) && ABTestHelper.GetTestGroupName() == StringResolver.ResolveString(85325074))
		{
			ScreenEvents.RegisterStartupCallback(onFrameworkStarted);
			checkLogin(true);
		}
	}

	public void OnFrameworkDestroyed()
	{
		// Uses the same test check as OnDependenciesInjected, so removals pair with the
		// registrations.
		if (ABTestHelper.GetActiveTestName() == StringResolver.ResolveString(85274050) && ABTestHelper.GetTestGroupName() == StringResolver.ResolveString(85325074))
		{
			ScreenService.RemoveScreenChangedListener(onScreenChanged);
			ScreenEvents.UnregisterStartupCallback(onFrameworkStarted);
		}
	}

	void onFrameworkStarted()
	{
		// Unregisters itself first so a later startup callback doesn't repeat this work.
		ScreenEvents.UnregisterStartupCallback(onFrameworkStarted);

		// There are three outcomes: with no login answer yet, the loading wait starts; with an
		// answer whose flag is set, the welcome screen shows at once; otherwise nothing changes.
		if (!_loginChecked)
		{
			ScreenService.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);
			showLoadingScreen();
			TaskRunner.Instance.CreateTask().Start(waitForLogin(), true);
		}
		else if (_showWelcome)
		{
			showWelcomeScreen();
		}
	}

	void showWelcomeScreen()
	{
		ScreenService.SetShortCutMode(GetShortCutMode());
		ScreenService.ShowScreen(GuiScreens.WelcomeScreen, GuiInputType.Show);
	}

	IEnumerator waitForLogin()
	{
		float startTime = Time.realtimeSinceStartup;
		float elapsedTime = 0f;
		bool timedOut = false;

		// Polls once per frame on real time since startup. An answer at 3 s ends the loop with
		// timedOut false, while no answer by 15 s sets timedOut and exits; the loading screen is
		// removed either way.
		while (!_loginChecked && !timedOut)
		{
			elapsedTime = Time.realtimeSinceStartup - startTime;

			if (elapsedTime < 15f)
			{
				yield return null;
			}
			else
			{
				timedOut = true;
			}
		}

		hideLoadingScreen();

		if (!timedOut)
		{
			if (_showWelcome)
			{
				showWelcomeScreen();
			}
			else
			{
				ScreenService.SetShortCutMode(ShortCutMode.AllShortCuts);
			}
		}
		else
		{
			// Shortcuts are restored before the localized CONNECTION_TIMEOUT error appears with an
			// empty callback.
			ScreenService.SetShortCutMode(ShortCutMode.AllShortCuts);
			showConnectionError(ServerOperationCode.CONNECTION_TIMEOUT);
		}
	}

	void showConnectionError(ServerOperationCode code)
	{
		LocalizedStringTable<LocalizationTable> strings = LocalizedStringTable<LocalizationTable>.GetInstance();
		ConnectionService.ShowError(new GenericErrorData(strings.GetTitle(code), strings.GetBody(code), strings.Localize(StringResolver.ResolveString(85325092)), delegate { }));
	}

	void hideLoadingScreen()
	{
		UnityEngine.Object.Destroy(_loadingScreen);
		_loadingScreen = null;
	}

	void showLoadingScreen()
	{
		_loadingScreen = GameObjectFactory.Build(StringResolver.ResolveString(85320435));
		_loadingScreen.name = StringResolver.ResolveString(85274102);
		_loadingScreen.SetActive(true);
		_loadingScreen.GetComponent<GenericLoadingScreen>().text = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85274007));
	}

	void checkLogin(bool forceRefresh)
	{
		// Answers arrive through onLoginChecked or onLoginFailed.
		LoginRequest request = ServiceRequestFactory.Create<LoginRequest>();
		request.SetAnswer(new ServiceAnswer<FlagBox>(onLoginChecked, onLoginFailed));

		if (forceRefresh)
		{
			request.ForceRefresh();
		}

		request.Execute();
	}

	void onLoginChecked(FlagBox flag)
	{
		_loginChecked = true;
		_showWelcome = flag.GetFlag();
	}

	/// <summary>
	/// Failure also ends the wait without a timeout, but _showWelcome stays false, so waitForLogin
	/// only restores shortcuts.
	/// </summary>
	void onLoginFailed(ServiceBehaviour error)
	{
		_loginChecked = true;
		ErrorReporter.ReportError(StringResolver.ResolveString(85274043), error.errorBody, null, null);
		Utility.Console.LogError(StringResolver.ResolveString(85273686) + error.errorTitle);
	}

	internal void OnPlayClassicClicked(ButtonType button)
	{
		GameModeService.SetGameMode(GameModeType.ClassicMode);
		ScreenService.ShowScreen(GuiScreens.BattleCountdown, GuiInputType.Hide);
	}

	internal void SetWelcomeScreen(Mothership.WelcomeScreen ws)
	{
		_welcomeScreen = ws;
	}

	/// <summary>
	/// Runs on every screen change while subscribed and keeps the top bar off screen. Once the
	/// current screen is neither the welcome screen nor the countdown, it unsubscribes and reopens
	/// the welcome screen with shortcuts blocked.
	/// </summary>
	void onScreenChanged()
	{
		TopBarService.SetTopBarStyle(TopBarStyle.OffScreen);

		if (ScreenService.GetCurrentScreen() != GuiScreens.WelcomeScreen && ScreenService.GetCurrentScreen() != GuiScreens.BattleCountdown)
		{
			ScreenService.RemoveScreenChangedListener(onScreenChanged);
			ScreenService.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);
			ScreenService.ShowScreen(GuiScreens.WelcomeScreen, GuiInputType.Show);
		}
	}

	/// <summary>
	/// Explicit IGuiScreen members route to the public methods, with IsOpen reporting
	/// IsScreenReady.
	/// </summary>
	ScreenResult IGuiScreen.Open() { return OpenWelcome(); }
	bool IGuiScreen.Close() { return TryCloseScreen(); }
	bool IGuiScreen.IsOpen() { return IsScreenReady(); }
}
