/*
 * The battle countdown screen: once the player picked a game mode and the garage lets the robot
 * go, it counts down and then starts the battle of that mode, saving the robot first (the same
 * way the test mode starts) so that the battle scene loads with it.
 */
using System.Collections;
using Svelto.IoC;
using UnityEngine;

internal sealed class BattleLauncher : IGuiScreen
{
    const float CountdownSeconds = 3f;

    bool _counting;
    float _remaining;

    [Inject]
    internal AppFlags GameSettings { private get; set; }

    [Inject]
    internal ICommandFactory ContextFactory { private get; set; }

    [Inject]
    internal GuiScreenController GuiManager { private get; set; }

    [Inject]
    internal GameModeService GameModes { private get; set; }

    [Inject]
    internal BuildModeGuard GameStateProvider { private get; set; }

    public float remainingSeconds
    {
        get { return _remaining; }
    }

    public GuiScreens GetScreen()
    {
        return GuiScreens.BattleCountdown;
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
        if (!GameStateProvider.TryActivate())
        {
            return ScreenResult.NotOpened;
        }
        _counting = true;
        _remaining = CountdownSeconds;
        TaskRunner.Instance.Run(Countdown(), true);
        return ScreenResult.Opened;
    }

    /// <summary>
    /// Leaving the screen calls the battle off while it is counting down.
    /// </summary>
    public bool Close()
    {
        _counting = false;
        return true;
    }

    public bool IsOpen()
    {
        return _counting;
    }

    IEnumerator Countdown()
    {
        while (_counting && (_remaining -= Time.deltaTime) > 0f)
        {
            yield return null;
        }
        if (_counting)
        {
            _counting = false;
            Launch();
        }
    }

    void Launch()
    {
        GameModeType mode = GameModes.GetGameMode();
        MatchInfo matchInfo = new MatchInfo(mode.ToString(), false, mode, 0u, GuiManager.CreateGameRules());
        ContextFactory.Build<RunTaskStep>(matchInfo, GameSettings).Execute();
    }
}
