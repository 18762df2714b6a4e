/*
 * Modal, full-screen GUI screen wrapping a TechTree view. Open shows the view and then raises
 * onShow, so listeners run after the view is visible. Close hides the view, and IsOpen reads the
 * view's active state. TechTreeView is a public field that must be set before Open, Close or
 * RefreshTree is called.
 */
using System;
using System.Runtime.CompilerServices;
using Svelto.ES.Legacy;

internal sealed class TechTreeScreen : IGuiScreen, IComponent
{
	public Mothership.TechTree TechTreeView;

	private Action onShow;

	public TechTreeScreen()
	{
		// The empty initial delegate lets Open raise onShow when there are no listeners.
		onShow = delegate
		{
		};
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddShownListener(Action action)
	{
		onShow = (Action)Delegate.Combine(onShow, action);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveShownListener(Action action)
	{
		onShow = (Action)Delegate.Remove(onShow, action);
	}

	public GuiScreens ScreenType()
	{
		return GuiScreens.TechTree;
	}

	public TopBarStyle TopBarLayout()
	{
		return TopBarStyle.FullScreenInterface;
	}

	public ShortCutMode ShortCutPolicy()
	{
		return ShortCutMode.OnlyGUINoSwitching;
	}

	public bool IsModal()
	{
		return true;
	}

	public ScreenResult Open()
	{
		TechTreeView.Show();
		onShow();
		return ScreenResult.Success;
	}

	public bool Close()
	{
		TechTreeView.Hide();
		return true;
	}

	public bool IsOpen()
	{
		// With no view assigned, the screen reports closed instead of throwing.
		if (TechTreeView == null)
		{
			return false;
		}
		return TechTreeView.IsActive();
	}

	internal void RefreshTree()
	{
		TechTreeView.RequestLayoutRefresh();
	}

	GuiScreens IGuiScreen.GetScreen() { return ScreenType(); }
	TopBarStyle IGuiScreen.GetTopBarStyle() { return TopBarLayout(); }
	ShortCutMode IGuiScreen.GetShortCutMode() { return ShortCutPolicy(); }
}
