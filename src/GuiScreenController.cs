/*
 * The screen navigator of a context: it holds the registered screens by the GuiScreens value they
 * answer for and keeps which one is current (None when no screen is up). A request shows, hides
 * or toggles a screen; a toggle of None is the Esc key: it closes the current screen, or opens the
 * pause menu when none is up. A screen that answers PassKeyboardInput to Open does not become
 * current, and one whose Close answers false stays up; a screen that opens over another takes its
 * place in one change, with no change to None in between. The current screen sets the shortcut mode
 * and the top bar style; callers may set the shortcut mode themselves in between. Listeners hear
 * of every change of the current screen, of every screen shown, of shortcut keys and of the top
 * bar being refreshed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Svelto.IoC;

internal sealed class GuiScreenController
{
    readonly Dictionary<GuiScreens, IGuiScreen> _screens = new Dictionary<GuiScreens, IGuiScreen>();
    GuiScreens _currentScreen = GuiScreens.None;
    ShortCutMode _shortCutMode = ShortCutMode.AllShortCuts;
    bool _dialogOpen;
    bool _pendingInventoryChanged;

    Action _onScreenChanged = delegate { };
    Action<GuiScreens> _onScreenShown = delegate { };
    Action _onShortCutKey = delegate { };
    Action _onTopBarToggle = delegate { };

    [Inject]
    internal GarageInputGate TopBarGate { private get; set; }

    public void AddScreens(IGuiScreen[] screens)
    {
        for (int i = 0; i < screens.Length; i++)
        {
            if (screens[i] != null)
            {
                _screens[screens[i].GetScreen()] = screens[i];
            }
        }
    }

    public void RegisterComponents(IGuiScreen[] screens)
    {
        AddScreens(screens);
    }

    public void HandleGuiInput(GuiScreens screen, GuiInputType inputType)
    {
        if (screen == GuiScreens.None)
        {
            if (_currentScreen != GuiScreens.None)
            {
                if (inputType != GuiInputType.Show)
                {
                    TryCloseCurrent();
                }
            }
            else if (inputType == GuiInputType.Toggle)
            {
                OpenScreen(GuiScreens.PauseMenu);
            }
            return;
        }

        switch (inputType)
        {
            case GuiInputType.Show:
                OpenScreen(screen);
                break;
            case GuiInputType.Hide:
                if (_currentScreen == screen)
                {
                    TryCloseCurrent();
                }
                break;
            case GuiInputType.Toggle:
                if (_currentScreen == screen)
                {
                    TryCloseCurrent();
                }
                else
                {
                    OpenScreen(screen);
                }
                break;
        }
    }

    public void ShowScreen(GuiScreens screen, GuiInputType inputType)
    {
        HandleGuiInput(screen, inputType);
    }

    public void RequestGuiInputChange(GuiScreens screen, GuiInputType inputType)
    {
        HandleGuiInput(screen, inputType);
    }

    public void MenuScreenChangeRequest(GuiScreens screen, GuiInputType inputType)
    {
        HandleGuiInput(screen, inputType);
    }

    public void SwitchScreenImmediately(GuiScreens screen, GuiInputType inputType)
    {
        HandleGuiInput(screen, inputType);
    }

    public void TryToDisplayScreen(GuiScreens screen, GuiInputType inputType)
    {
        HandleGuiInput(screen, inputType);
    }

    public void ToggleInput(GuiScreens screen, GuiInputType inputType)
    {
        HandleGuiInput(screen, inputType);
    }

    public void SetBlockingState(GuiScreens screen, GuiInputType inputType)
    {
        HandleGuiInput(screen, inputType);
    }

    public void CloseCurrentThenOpen(GuiScreens screen, GuiInputType inputType)
    {
        HandleGuiInput(screen, inputType);
    }

    public void ShowScreen(GuiScreens screen)
    {
        HandleGuiInput(screen, GuiInputType.Show);
    }

    public GuiScreens GetCurrentScreen()
    {
        return _currentScreen;
    }

    public GuiScreens GetOpenModal()
    {
        return _currentScreen;
    }

    public GuiScreens GetCurrentTime()
    {
        return _currentScreen;
    }

    public void SetShortCutMode(ShortCutMode mode)
    {
        _shortCutMode = mode;
    }

    public void SetMode(ShortCutMode mode)
    {
        SetShortCutMode(mode);
    }

    public void SetShortCutModeTo(ShortCutMode mode)
    {
        SetShortCutMode(mode);
    }

    /// <summary>
    /// The shortcut mode in force: none while a dialog is open over the screens.
    /// </summary>
    public ShortCutMode GetShortCutMode()
    {
        return _dialogOpen ? ShortCutMode.NoKeyboardInputAllowed : _shortCutMode;
    }

    public void SetDialogOpen(bool open)
    {
        _dialogOpen = open;
    }

    public void SetPendingInventoryChanged(bool changed)
    {
        _pendingInventoryChanged = changed;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddScreenChangedListener(Action listener)
    {
        _onScreenChanged += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveScreenChangedListener(Action listener)
    {
        _onScreenChanged -= listener;
    }

    public void AddListener(Action listener)
    {
        AddScreenChangedListener(listener);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddScreenShownListener(Action<GuiScreens> listener)
    {
        _onScreenShown += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveScreenShownListener(Action<GuiScreens> listener)
    {
        _onScreenShown -= listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddShortCutKeyListener(Action listener)
    {
        _onShortCutKey += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveShortCutKeyListener(Action listener)
    {
        _onShortCutKey -= listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SubscribeForTopBarToggle(Action listener)
    {
        _onTopBarToggle += listener;
    }

    /// <summary>
    /// Puts the top bar in the style of the current screen and tells its listeners, as once the
    /// context has started.
    /// </summary>
    public void InitTopBar()
    {
        RefreshTopBar();
    }

    /// <summary>
    /// The rules of a test-mode match started from the screens.
    /// </summary>
    public GameRules CreateGameRules()
    {
        return new GameRules();
    }

    /// <summary>
    /// A key the player pressed for the screens: Esc acts as a toggle of None when the shortcut
    /// mode lets it through; with AnyKeyClear any key closes the current screen.
    /// </summary>
    internal void OnKeyPressed(bool isEscape)
    {
        ShortCutMode mode = GetShortCutMode();
        if (mode == ShortCutMode.NoKeyboardInputAllowed)
        {
            return;
        }

        if (mode == ShortCutMode.AnyKeyClear)
        {
            TryCloseCurrent();
        }
        else if (isEscape)
        {
            HandleGuiInput(GuiScreens.None, GuiInputType.Toggle);
        }
        else
        {
            return;
        }

        _onShortCutKey();
    }

    void OpenScreen(GuiScreens screen)
    {
        IGuiScreen next;
        if (_screens.TryGetValue(screen, out next) == false)
        {
            return;
        }

        _onScreenShown(screen);

        if (_currentScreen == screen && next.IsOpen())
        {
            return;
        }

        GuiScreens previous = _currentScreen;
        bool closed = false;
        if (previous != GuiScreens.None && previous != screen)
        {
            IGuiScreen current;
            closed = _screens.TryGetValue(previous, out current) == false || current.Close();
        }

        if (next.Open() == ScreenResult.TakeOverKeyboardInput)
        {
            SetCurrent(screen);
        }
        else if (closed && _currentScreen == previous)
        {
            SetCurrent(GuiScreens.None);
        }
    }

    void TryCloseCurrent()
    {
        IGuiScreen current;
        if (_screens.TryGetValue(_currentScreen, out current) == false || current.Close())
        {
            SetCurrent(GuiScreens.None);
        }
    }

    void SetCurrent(GuiScreens screen)
    {
        _currentScreen = screen;

        IGuiScreen current;
        if (_screens.TryGetValue(screen, out current))
        {
            _shortCutMode = current.GetShortCutMode();
        }
        else
        {
            _shortCutMode = ShortCutMode.AllShortCuts;
        }

        RefreshTopBar();

        _onScreenChanged();
    }

    void RefreshTopBar()
    {
        if (TopBarGate != null)
        {
            IGuiScreen current;
            TopBarGate.SetTopBarStyle(_screens.TryGetValue(_currentScreen, out current) ? current.GetTopBarStyle() : TopBarStyle.Default);
        }

        _onTopBarToggle();
    }
}
