/*
 * Puts the cube selector view behind the GUI screen interface and decides how the player gets from
 * it into build mode. Opening the screen shows the view and then notifies every shown listener. A
 * build-mode request either switches screens directly or shows a confirmation popup. The popup's
 * answer comes back through HandleConfirmation, which can also store a player preference so later
 * requests skip the popup.
 */
using System;
using Svelto.IoC;
using UnityEngine;
using System.Runtime.CompilerServices;

sealed class CubeSelectorScreen : IGuiScreen, Svelto.ES.Legacy.IComponent
{
    public CubeSelector CubeSelectorView;

    readonly string isPopupShownPlayerPrefKey = StringResolver.ResolveString(85313750);
    /// <summary>
    /// Starts as an empty delegate, so ShowScreen can invoke it even when no listener was ever
    /// added.
    /// </summary>
    Action updateForNewCategory = delegate { };
    GuiScreenController iMenuScreenManager;
    GarageInputGate iSettingsManager;
    
    /// <summary>
    /// The injected properties can be set from outside but only read inside this class.
    /// </summary>
    [Inject]
    public GuiScreenController GuiService { private get { return iMenuScreenManager; } set { iMenuScreenManager = value; } }

    [Inject]
    public GarageInputGate GameConfig { private get { return iSettingsManager; } set { iSettingsManager = value; } }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddShownListener(Action value)
    {
        updateForNewCategory += value;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveShownListener(Action value)
    {
        updateForNewCategory -= value;
    }

    //Start MenuScreen
    public GuiScreens GetScreen() { return GuiScreens.CubeSelector; }
    public TopBarStyle GetTopBarStyle() { return TopBarStyle.FullScreenInterface; }
    public ShortCutMode GetShortCutMode() { return ShortCutMode.OnlyGUINoSwitching; }
    public bool IsEnabled() { return true; }

    public ScreenResult ShowScreen()
    {
        CubeSelectorView.Show();

        // Listeners run after the view is shown, so they act on a visible view.
        updateForNewCategory();
        
        return 0;
    }

    public bool HideScreen()
    {
        CubeSelectorView.Hide();

        return true;
    }

    public bool IsScreenActive()
    {
        // The view reference can be null, for example before it is assigned, so an unset view
        // counts as an inactive screen.
        if (CubeSelectorView == null)
            return false;
        
        return CubeSelectorView.IsActive();
    }
    //End Menu screen

    public void RequestBuildMode()
    {
        // Nothing happens while the top bar reports build mode as disabled.
        if(GameConfig.topBar.BuildModeEnabled())
        {
            // Skips the popup if build mode is already the current screen or the stored preference
            // is 1, which HandleConfirmation writes. A missing key reads as 0, so the popup shows.
            if (GuiService.GetCurrentScreen() == GuiScreens.BuildMode || PlayerPrefs.GetInt( isPopupShownPlayerPrefKey, 0) == 1)
            {
                GuiService.HandleGuiInput(GuiScreens.BuildMode, GuiInputType.Show);
            }
            else
            {
                CubeSelectorView.ShowBuildConfirmPopUp();
            }
        }
    }

    public void HandleConfirmation(ButtonType buttonId, bool dontShowConfirm)
    {
        // Only Confirm and Cancel change screens. Cancel re-shows this same screen. Any other
        // button falls through and only the preference check below runs.
        switch (buttonId)
        {
            case ButtonType.Confirm:
                GuiService.HandleGuiInput(GuiScreens.BuildMode, GuiInputType.Show);
                break;
            case ButtonType.Cancel:
                GuiService.HandleGuiInput(GetScreen(), GuiInputType.Show);
                break;
        }

        // Runs whichever button was pressed, so ticking the box also suppresses future popups
        // after a Cancel.
        if (dontShowConfirm)
        {
            PlayerPrefs.SetInt(isPopupShownPlayerPrefKey, 1);
            // Saves the preference to storage right away rather than waiting for it to be flushed
            // later.
            PlayerPrefs.Save();
        }
    }

    ScreenResult IGuiScreen.Open() { return ShowScreen(); }
    bool IGuiScreen.Close() { return HideScreen(); }
    bool IGuiScreen.IsOpen() { return IsScreenActive(); }
}
