/*
 * Drives the ESC pause menu as a GUI screen. The navigator calls Open, Close and IsOpen, and the
 * widget reports button presses through Clicked. Clicked sends Confirm to a garage switch, Cancel
 * to closing and Teleport to a teleport guarded by a cooldown. Every action ends by handing
 * GuiScreens.None with Toggle to GuiNavigator.HandleGuiInput. The injected services must be set, and a
 * widget assigned through SetWidget, before Open runs.
 */
using Fabric;
using Svelto.Tasks;
using System.Collections;
using UnityEngine;

internal sealed class PitPauseMenuController : IGuiScreen, IPauseMenuController, Svelto.ES.Legacy.IComponent
{
    /// <summary>
    /// Starts with an empty delegate, so Invoke never meets a null; listeners added through
    /// AddClosedListener run each time Open shows the menu.
    /// </summary>
    event System.Action _onShown = () => {};
    public void AddClosedListener(System.Action val)
    {
        _onShown += val;
    }

    public void RemoveClosedListener(System.Action val)
    {
        _onShown -= val;
    }

    [Svelto.IoC.Inject]
    public ICommandFactory CommandFactory { private get; set; }
    [Svelto.IoC.Inject]
    public ITeleportCooldownController TeleportCooldown { private get; set; }
    [Svelto.IoC.Inject]
    public GuiScreenController GuiNavigator { private get; set; }
    [Svelto.IoC.Inject]
    public TargetAssignments PlayerRegistry { private get; set; }
    [Svelto.IoC.Inject]
    public ITargetRegistry TargetChecker { private get; set; }
    [Svelto.IoC.Inject]
    public LobbyStartTimer PitModeState { private get; set; }
    [Svelto.IoC.Inject]
    public BattleExitController PlayerAbilities { private get; set; }

    public GuiScreens ScreenKind() { return GuiScreens.PauseMenu; }
    public TopBarStyle TopBar() { return TopBarStyle.OffScreen; }
    public ShortCutMode ShortCutKind() { return ShortCutMode.OnlyEsc; }
    public bool BlocksInput() { return true; }

    private PauseMenuWidgetSimulation _widget;

    public void SetWidgetSimulation(PauseMenuWidgetSimulation m) { _widget = m; }

    /// <summary>
    /// The as cast gives null for any widget that isn't a PauseMenuWidgetSimulation, and IsOpen
    /// then reports false.
    /// </summary>
    public void SetWidget(IPauseMenuWidget m) { SetWidgetSimulation(m as PauseMenuWidgetSimulation); }

    public ScreenResult Open() // Show the ESC menu
    {
        // The menu shows only when PitModeState.IsClosed() is true and TargetChecker.IsTargetDead returns
        // false for the local player's slot; otherwise PassKeyboardInput lets the key fall through
        // to other handlers.
        if (PitModeState.IsClosed() && !TargetChecker.IsTargetDead(TargetType.Player, PlayerRegistry.GetPlayerSlot()))
        {
            _widget.Show(PauseMenuWidgetSimulation.MenuType.PitMode);
            _onShown.Invoke();

            return ScreenResult.TakeOverKeyboardInput;
        }

        return ScreenResult.PassKeyboardInput;
    }

    public bool Close() // Hide the ESC menu
    {
        _widget.Hide();
        return true;
    }

    public bool IsOpen() // Return if the menu is Active
    {
        if (_widget == null)
            return false;

        return _widget.IsActive();
    }

    private void OnCancel() //Cancel
    {
        Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
        GuiNavigator.HandleGuiInput(GuiScreens.None, GuiInputType.Toggle);
    }

    private void OnSwitch() //Switch
    {
        Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
        PlayerAbilities.__n6b141b103055d9a5e1bc9696();
        BonusFlushCommand flushCommand = CommandFactory.Build<BonusFlushCommand>(true);
        flushCommand.Execute();
        GuiNavigator.HandleGuiInput(GuiScreens.None, GuiInputType.Toggle);
    }

    private void OnTeleport() //Teleport
    {
        Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));

        // The attempt is marked as started before the permission check, so the matching
        // TeleportAttemptEnded below runs whether or not the teleport was allowed.
        TeleportCooldown.TeleportAttemptStarted();

        if (TeleportCooldown.TeleportIsAllowed())
        {
            TeleportCommand teleportCommand = CommandFactory.Build<TeleportCommand>(); // Teleport
            teleportCommand.Execute();
        }
        GuiNavigator.HandleGuiInput(GuiScreens.None, GuiInputType.Toggle);

        // Runs the wait as a task, so the cooldown ends 2.5 seconds later without blocking this
        // click.
        TaskRunner.Instance.Run(WaitTeleportCooldown(), true);
    }

    private IEnumerator WaitTeleportCooldown()
    {
        yield return new WaitForSeconds(2.5f);
        TeleportCooldown.TeleportAttemptEnded();
    }

    public void Clicked(ButtonType type)
    {
        switch (type)
        {
            case ButtonType.Confirm:
                OnSwitch();
                break;
            case ButtonType.Cancel:
                OnCancel();
                break;
            case ButtonType.Teleport:
                OnTeleport();
                break;
        }
    }

    GuiScreens IGuiScreen.GetScreen() { return ScreenKind(); }
    TopBarStyle IGuiScreen.GetTopBarStyle() { return TopBar(); }
    ShortCutMode IGuiScreen.GetShortCutMode() { return ShortCutKind(); }
}
