/*
 * Test-mode pause menu screen that the GUI screen controller opens, closes and queries through the
 * explicit IGuiScreen members at the end of the class. These forward to ShowMenu, HideMenu and
 * IsMenuActive, which drive the widget and a visibility flag. The widget must be set via SetWidget
 * or SetPauseMenuWidget before the menu is shown or hidden. Button presses arrive through Clicked.
 * Each handler plays the select sound and toggles the GUI back to no screen; Confirm and Teleport
 * also run a command.
 */
using System;
using System.Collections;
using Fabric;
using UnityEngine;

internal sealed class TestModePauseMenuController : IGuiScreen, IPauseMenuController, Svelto.ES.Legacy.IComponent
{
	public GuiScreens ScreenType()
	{
		return GuiScreens.PauseMenu;
	}

	public TopBarStyle TopBarMode()
	{
		return TopBarStyle.OffScreen;
	}

	public ShortCutMode ShortCutKeyMode()
	{
		return ShortCutMode.OnlyEsc;
	}

	public bool BlocksInput()
	{
		return true;
	}

	private PauseMenuWidgetSimulation _pauseMenuWidget;
	/// <summary>
	/// Starts as an empty delegate, so ShowMenu can invoke it without a null check even when no
	/// listener was ever added.
	/// </summary>
	private Action _onPauseMenuShown = delegate {};

	/// <summary>
	/// Filled in by the injection container. The getters are private, so outside code can only
	/// supply these services.
	/// </summary>
	[Svelto.IoC.Inject]
	public IFlagSetter MenuVisibility
	{
		private get { return _menuVisibility; }
		set { _menuVisibility = value; }
	}
	private IFlagSetter _menuVisibility;

	[Svelto.IoC.Inject]
	public ICommandFactory CommandFactory
	{
		private get { return _commandFactory; }
		set { _commandFactory = value; }
	}
	private ICommandFactory _commandFactory;

	[Svelto.IoC.Inject]
	public GuiScreenController GuiController
	{
		private get { return _guiController; }
		set { _guiController = value; }
	}
	private GuiScreenController _guiController;

	[Svelto.IoC.Inject]
	public CameraProbe SettingsProvider
	{
		private get { return _settingsProvider; }
		set { _settingsProvider = value; }
	}
	private CameraProbe _settingsProvider;

	[Svelto.IoC.Inject]
	public ITargetRegistry AudioService
	{
		private get { return _audioService; }
		set { _audioService = value; }
	}
	private ITargetRegistry _audioService;

	[Svelto.IoC.Inject]
	public TargetAssignments PlayerDataProvider
	{
		private get { return _playerDataProvider; }
		set { _playerDataProvider = value; }
	}
	private TargetAssignments _playerDataProvider;

	[Svelto.IoC.Inject]
	public ITeleportCooldownController TeleportController
	{
		private get { return _teleportCooldownController; }
		set { _teleportCooldownController = value; }
	}
	private ITeleportCooldownController _teleportCooldownController;


	public void SetPauseMenuWidget(PauseMenuWidgetSimulation pauseMenu)
	{
		_pauseMenuWidget = pauseMenu;
	}

	public void SetWidget(IPauseMenuWidget pauseMenu)
	{
		// The `as` cast yields null for any other IPauseMenuWidget implementation, and
		// IsMenuActive then reports false.
		SetPauseMenuWidget(pauseMenu as PauseMenuWidgetSimulation);
	}

	public void AddShownListener(Action s)
	{
		_onPauseMenuShown += s;
	}

	public void RemoveShownListener(Action s)
	{
		_onPauseMenuShown -= s;
	}

	public ScreenResult ShowMenu()
	{
		// The widget is shown before listeners run and before the visibility flag is raised, so
		// listeners see the menu on screen.
		_pauseMenuWidget.Show(PauseMenuWidgetSimulation.MenuType.TestMode);
		_onPauseMenuShown();
		MenuVisibility.SetFlag(true);
		return ScreenResult.Shown;
	}

	public bool HideMenu()
	{
		_pauseMenuWidget.Hide();
		MenuVisibility.SetFlag(false);
		return true;
	}

	public bool IsMenuActive()
	{
		if (_pauseMenuWidget == null)
			return false;
		return _pauseMenuWidget.IsActive();
	}

	private void Confirm()
	{
		EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
		// The bonus flush runs before the screen is toggled away. Keyboard shortcuts are then
		// switched off entirely.
		var command = CommandFactory.Build<BonusFlushCommand>(true);
		command.Execute();
		GuiController.HandleGuiInput(GuiScreens.None, GuiInputType.Toggle);
		GuiController.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);
	}

	private void Cancel()
	{
		EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
		GuiController.HandleGuiInput(GuiScreens.None, GuiInputType.Toggle);
	}

	private void Teleport()
	{
		EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));

		// The attempt is marked started even when teleporting is refused. The delayed call below
		// ends it either way.
		TeleportController.TeleportAttemptStarted();
		if (TeleportController.TeleportIsAllowed())
		{
			var command = CommandFactory.Build<TeleportCommand>();
			command.Execute();
		}
		GuiController.HandleGuiInput(GuiScreens.None, GuiInputType.Toggle);

		// The attempt stays open for 2.5 seconds, measured by the coroutine's WaitForSeconds.
		TaskRunner.Instance.Run(AllowTeleportAgainLater(), true);
	}

	IEnumerator AllowTeleportAgainLater()
	{
		yield return new WaitForSeconds(2.5f);
		TeleportController.TeleportAttemptEnded();
	}

	/// <summary>
	/// Button types other than these three are ignored.
	/// </summary>
	public void Clicked(ButtonType button)
	{
		if (button == ButtonType.Confirm)
		{
			Confirm();
		}
		else if (button == ButtonType.Cancel)
		{
			Cancel();
		}
		else if (button == ButtonType.Teleport)
		{
			Teleport();
		}
	}

	GuiScreens IGuiScreen.GetScreen() { return ScreenType(); }
	TopBarStyle IGuiScreen.GetTopBarStyle() { return TopBarMode(); }
	ShortCutMode IGuiScreen.GetShortCutMode() { return ShortCutKeyMode(); }
	ScreenResult IGuiScreen.Open() { return ShowMenu(); }
	bool IGuiScreen.Close() { return HideMenu(); }
	bool IGuiScreen.IsOpen() { return IsMenuActive(); }
}
