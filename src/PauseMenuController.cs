/*
 * Screen controller for the pause menu. Showing it opens the widget in its mothership layout, sets
 * a shared flag and notifies subscribers, and hiding clears that flag. Button clicks lead to a
 * quit-confirmation dialog, an application quit, or closing that dialog, and each plays a select
 * sound first. The explicit IGuiScreen members forward to Show, Hide and IsVisible.
 */
using System;

#pragma warning disable 162, 219, 414
internal sealed class PauseMenuController : IGuiScreen, IPauseMenuController, Svelto.ES.Legacy.IComponent {
	private PauseMenuWidgetMothership _widget;
	private Action _onShown = delegate {
	};
	private IFlagSetter _screenStack;
	private GuiScreenController _inputStateService;

	/// <summary>
	/// Synchronized locks the instance, so concurrent adds and removes do not lose updates to the
	/// delegate field.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddOnShown(Action action) {
		_onShown += action;
	}

	[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveOnShown(Action action) {
		_onShown -= action;
	}

	[Svelto.IoC.Inject]
	public IFlagSetter ScreenStack
	{
		private get	{
			return _screenStack;
		}
		set
		{
			_screenStack = value;
		}
	}

	[Svelto.IoC.Inject]
	public GuiScreenController InputStateService
	{
		private get	{
			return _inputStateService;
		}
		set
		{
			_inputStateService = value;
		}
	}

	public GuiScreens GetScreen() {
		return GuiScreens.PauseMenu;
	}

	public TopBarStyle GetTopBarStyle() {
		if (AppFlags.showTopBar) {
			return TopBarStyle.Default;
		}
		return TopBarStyle.OffScreen;
	}

	public ShortCutMode GetShortCutMode() {
		return ShortCutMode.OnlyEsc;
	}

	public bool CanOverlay() {
		return true;
	}

	public void SetWidget2(PauseMenuWidgetMothership widget) {
		_widget = widget;
	}

	public void SetWidget(IPauseMenuWidget widget) {
		// A widget that is not a PauseMenuWidgetMothership is stored as null by the as-cast.
		SetWidget2(widget as PauseMenuWidgetMothership);
	}

	public ScreenResult Show() {
		_widget.Show(PauseMenuWidgetMothership.MenuType.Mothership);
		ScreenStack.SetFlag(true);
		_onShown();
		return ScreenResult.Success;
	}

	public bool Hide() {
		_widget.Hide();
		ScreenStack.SetFlag(false);
		return true;
	}

	public bool IsVisible() {
		// Reports the menu as hidden while no widget has been set.
		if (_widget == null) {
			return false;
		}
		return _widget.IsActive();
	}

	public void ConfirmQuit() {
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
		_widget.ShowConfirmQuitDialog(true);
	}

	/// <summary>
	/// Confirming quits the whole application through ApplicationQuitter instead of switching
	/// screens.
	/// </summary>
	public void ReturnToMainMenu() {
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
		ApplicationQuitter.QuitApplication();
	}

	public void CancelQuit() {
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
		_widget.ShowConfirmQuitDialog(false);
	}

	public void Clicked(ButtonType buttonType) {
		// The checks are independent, so a button type matching none of them does nothing.
		if (buttonType == ButtonType.QuitGame) {
			ConfirmQuit();
		}
		if (buttonType == ButtonType.Confirm) {
			ReturnToMainMenu();
		}
		if (buttonType == ButtonType.Cancel) {
			CancelQuit();
		}
	}

	ScreenResult IGuiScreen.Open() { return Show(); }
	bool IGuiScreen.Close() { return Hide(); }
	bool IGuiScreen.IsOpen() { return IsVisible(); }
}
