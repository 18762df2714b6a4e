/*
 * Controls the in-match pause menu as a modal screen with the top bar off screen and Esc as its
 * only shortcut. ShowMenu opens the widget in battle mode when the lobby timer is closed and the
 * player's slot is not registered as a player target, then notifies listeners. Clicked routes
 * widget buttons to the quit, confirm, cancel, teleport and surrender handlers; each plays the
 * select sound, and every one except quit closes the menu through the screen controller.
 */
using Mothership;
using System;
using System.Collections;
using UnityEngine;

internal sealed class PauseMenuPresenter : IGuiScreen, IPauseMenuController, Svelto.ES.Legacy.IComponent
{
	private PauseMenuWidgetSimulation pauseMenu;

	/// <summary>
	/// Listeners run each time the menu opens. Starting with a no-op delegate keeps the chain
	/// non-null, because removing listeners never removes that first entry.
	/// </summary>
	private Action onTeleportCloseMenu;

	[Svelto.IoC.Inject]
	public ICommandFactory ObjectBuilder
	{
		private get;
		set;
	}

	[Svelto.IoC.Inject]
	public ITeleportCooldownController TeleportCooldown
	{
		private get;
		set;
	}

	[Svelto.IoC.Inject]
	public GuiScreenController ScreenManager
	{
		private get;
		set;
	}

	[Svelto.IoC.Inject]
	public TargetAssignments PlayerLocator
	{
		private get;
		set;
	}

	[Svelto.IoC.Inject]
	public ITargetRegistry TargetValidator
	{
		private get;
		set;
	}

	[Svelto.IoC.Inject]
	public LobbyStartTimer InventoryService
	{
		private get;
		set;
	}

	[Svelto.IoC.Inject]
	public BattleExitController SurrenderService
	{
		private get;
		set;
	}

	public PauseMenuPresenter()
	{
		onTeleportCloseMenu = delegate
		{
		};
	}

	public void AddMenuOpenedListener(Action action)
	{
		onTeleportCloseMenu = (Action)Delegate.Combine(onTeleportCloseMenu, action);
	}

	public void RemoveMenuOpenedListener(Action action)
	{
		onTeleportCloseMenu = (Action)Delegate.Remove(onTeleportCloseMenu, action);
	}

	public GuiScreens ScreenType()
	{
		return GuiScreens.PauseMenu;
	}

	public TopBarStyle TopBarStyle()
	{
		return global::TopBarStyle.OffScreen;
	}

	public ShortCutMode ShortCutMode()
	{
		return global::ShortCutMode.OnlyEsc;
	}

	public bool IsModal()
	{
		return true;
	}

	public void SetMenuWidget(PauseMenuWidgetSimulation widget)
	{
		pauseMenu = widget;
	}

	/// <summary>
	/// Any widget that is not a PauseMenuWidgetSimulation is stored as null.
	/// </summary>
	public void SetWidget(IPauseMenuWidget widget)
	{
		SetMenuWidget(widget as PauseMenuWidgetSimulation);
	}

	public ScreenResult ShowMenu()
	{
		// Both conditions must hold; otherwise NotOpened is returned and the listeners are not
		// called.
		if (InventoryService.IsClosed() && !TargetValidator.IsRegistered(TargetType.Player, PlayerLocator.GetPlayerSlot()))
		{
			pauseMenu.Show(PauseMenuWidgetSimulation.MenuType.BattleMode);
			onTeleportCloseMenu();
			return ScreenResult.Opened;
		}
		return ScreenResult.NotOpened;
	}

	public bool HideMenu()
	{
		pauseMenu.Hide();
		return true;
	}

	public bool IsMenuOpen()
	{
		// Reports the menu as closed while no widget has been set.
		if (pauseMenu == null)
		{
			return false;
		}
		return pauseMenu.IsActive();
	}

	private void Cancel()
	{
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
		ScreenManager.MenuScreenChangeRequest(GuiScreens.None, GuiInputType.Toggle);
	}

	public void ShowQuitDialog()
	{
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
		pauseMenu.ShowConfirmQuitDialog(true);
	}

	/// <summary>
	/// Leaves the match in this order: exit the game, flush bonuses, then close the menu.
	/// </summary>
	private void Confirm()
	{
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
		SurrenderService.OnExitGame();
		BonusFlushCommand bonusFlushCommand = ObjectBuilder.Build<BonusFlushCommand>(true);
		bonusFlushCommand.Execute();
		ScreenManager.MenuScreenChangeRequest(GuiScreens.None, GuiInputType.Toggle);
	}

	private void OnTeleportClicked()
	{
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
		// The attempt is started before the check and always ended 2.5 seconds later, even when
		// teleport is refused and no command runs.
		TeleportCooldown.TeleportAttemptStarted();
		if (TeleportCooldown.TeleportIsAllowed())
		{
			TeleportCommand teleportCommand = ObjectBuilder.Build<TeleportCommand>();
			teleportCommand.Execute();
		}
		ScreenManager.MenuScreenChangeRequest(GuiScreens.None, GuiInputType.Toggle);
		TaskRunner.Instance.Run(WaitForTeleportCooldown(), true);
	}

	private IEnumerator WaitForTeleportCooldown()
	{
		yield return new WaitForSeconds(2.5f);
		TeleportCooldown.TeleportAttemptEnded();
	}

	private void OnSurrenderClicked()
	{
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
		// The surrender command is built for the local player's slot.
		SurrenderCommand surrenderCommand = ObjectBuilder.Build<SurrenderCommand>(PlayerLocator.GetPlayerSlot());
		surrenderCommand.Execute();
		ScreenManager.MenuScreenChangeRequest(GuiScreens.None, GuiInputType.Toggle);
	}

	public void Clicked(ButtonType button)
	{
		// Buttons not listed here are ignored.
		if (button == ButtonType.QuitGame)
		{
			ShowQuitDialog();
		}
		else if (button == ButtonType.Confirm)
		{
			Confirm();
		}
		else if (button == ButtonType.Cancel)
		{
			Cancel();
		}
		else if (button == ButtonType.Teleport)
		{
			OnTeleportClicked();
		}
		else if (button == ButtonType.Surrender)
		{
			OnSurrenderClicked();
		}
	}

	GuiScreens IGuiScreen.GetScreen() { return ScreenType(); }
	TopBarStyle IGuiScreen.GetTopBarStyle() { return TopBarStyle(); }
	ShortCutMode IGuiScreen.GetShortCutMode() { return ShortCutMode(); }
	ScreenResult IGuiScreen.Open() { return ShowMenu(); }
	bool IGuiScreen.Close() { return HideMenu(); }
	bool IGuiScreen.IsOpen() { return IsMenuOpen(); }
}
