/*
 * Adapts a HUD chat widget to the screen interface. The interface's Open, Close and IsOpen calls
 * go to methods that show, hide or query the widget set by SetChatWidget, so SetChatWidget must
 * run first.
 */
using Svelto.ES.Legacy;
using UnityEngine;

sealed class ChatScreen : IGuiScreen, IComponent
{
	internal void SetChatWidget(HUDChatWidget widget)
	{
		_widget = widget;
	}

	public ScreenResult OpenChat()
	{
		// Opening succeeds only while the widget's component is active and enabled. Otherwise
		// Failed is returned and the widget is left as it is.
		if (GetWidget().isActiveAndEnabled())
		{
			GetWidget().SetUIPanelActive(true);

			GetWidget().Show(true);

			return ScreenResult.Success;
		}

		return ScreenResult.Failed;
	}

	public bool CloseChat()
	{
		GetWidget().Show(false);

		return true;
	}

	public bool IsChatOpen()
	{
		// With no widget set yet, the chat reads as closed.
		if (GetWidget() == null)
			return false;

		return GetWidget().isShowing();
	}

	public GuiScreens GetGuiScreen()
	{
		return GuiScreens.Chat;
	}

	public TopBarStyle GetTopBarStyle()
	{
		return TopBarStyle.Default;
	}

	public ShortCutMode GetShortCutMode()
	{
		return ShortCutMode.OnlyEsc;
	}

	public bool GetAllowsWorldInput()
	{
		return false;
	}

	private HUDChatWidget GetWidget()
	{
		return _widget;
	}

	private HUDChatWidget _widget;

	GuiScreens IGuiScreen.GetScreen() { return GetGuiScreen(); }
	ScreenResult IGuiScreen.Open() { return OpenChat(); }
	bool IGuiScreen.Close() { return CloseChat(); }
	bool IGuiScreen.IsOpen() { return IsChatOpen(); }
}
