/*
 * The options screen (GuiScreens.ControlsScreen), where the player rebinds the controls: it lists,
 * category by category, what the keyboard, the mouse and the joypad bind to each action the player
 * may reassign, and lets the player give an action another key. Opening it loads the player's
 * saved bindings. A click on a keyboard button waits, frame by frame, for the next key; that key
 * then drives the action, and an action that had it before loses it. Save keeps the bindings for
 * the next session; Reset drops the saved ones.
 */
using System.Collections.Generic;
using Rewired;
using Svelto.IoC;
using Svelto.Ticker;

internal sealed class OptionsScreen : ComponentBase2, IGuiScreen, ITickable, Svelto.ES.Legacy.IComponent
{
    ControlsScreen _screen;
    InputRemapPollerRewired _poller;
    ButtonReassignData _rebinding;

    [Inject]
    internal InputRebindingProvider Rebinding { private get; set; }

    [Inject]
    internal InputSaveManager SaveManager { private get; set; }

    [Inject]
    internal GuiScreenController ScreenController { private get; set; }

    [Inject]
    internal ITicker Ticker { private get; set; }

    public void OnDependenciesInjected()
    {
        Ticker.Add(this);
    }

    public void SetScreen(ControlsScreen screen)
    {
        _screen = screen;
    }

    public void StartRebinding(ButtonReassignData entry)
    {
        _rebinding = entry;
        _poller = new InputRemapPollerRewired(ControllerType.Keyboard);
    }

    public bool IsRebinding()
    {
        return _poller != null;
    }

    public void Tick(float deltaSec)
    {
        if (_poller == null || !_poller.PollControllerForAssignment())
        {
            return;
        }
        ControllerPollingInfo info = _poller.GetAssignmentInfo();
        _poller = null;
        if (_rebinding.controllerMap != null && _rebinding.elementMaps.Count > 0)
        {
            SaveManager.AssignKeyedElementMap(0, ControllerType.Keyboard, _rebinding.controllerMap, _rebinding.elementMaps[0], info.keyboardKey);
        }
        _rebinding = null;
        Refresh();
    }

    public void Save()
    {
        SaveManager.Save();
        Leave();
    }

    public void Reset()
    {
        SaveManager.Delete();
        Leave();
    }

    public void Leave()
    {
        ScreenController.RequestGuiInputChange(GuiScreens.None, GuiInputType.Hide);
    }

    public GuiScreens GetScreen()
    {
        return GuiScreens.ControlsScreen;
    }

    public TopBarStyle GetTopBarStyle()
    {
        return TopBarStyle.OffScreen;
    }

    public ShortCutMode GetShortCutMode()
    {
        return ShortCutMode.OnlyEsc;
    }

    public ScreenResult Open()
    {
        SaveManager.Load();
        Refresh();
        _screen.Show();
        return ScreenResult.Shown;
    }

    public bool Close()
    {
        _poller = null;
        _screen.Hide();
        return true;
    }

    public bool IsOpen()
    {
        return _screen != null && _screen.IsActive();
    }

    void Refresh()
    {
        Dictionary<int, ButtonActionMap> categories = Rebinding.BuildCategoryMaps();
        _screen.SetRows(categories);
    }
}
