/*
 * Switches the game between its worlds, the mothership and the battles, and keeps what the next
 * scene needs to know of the switch: which world is up (IsMothership: the mothership; IsMultiplayer(): a multiplayer
 * battle) and the game mode of the battle. Those are static, so they outlive the scene that set
 * them. Leaving a world first runs every task added to OnWorldIsSwitching (saves and goodbyes of
 * the world being left), then loads the next scene; once the new world is up, the listeners of
 * OnWorldJustSwitched hear of it.
 * A battle's scene is named by its match (MatchInfo.GetName); the single-player practice battle
 * by its game mode.
 */
using System;
using System.Collections;
using Svelto.Tasks;
using UnityEngine;

internal sealed class AppFlags : IDispatchWorldSwitching
{
    static bool _isMothership;
    static bool _isMultiplayer;
    static GameModeType _gameMode;

    public static bool IsShuttingDown;
    public static bool showTopBar;
    public static bool isLocalPlayer;

    ParallelTaskCollection _onWorldIsSwitching = new ParallelTaskCollection();

    public event Action<bool> OnWorldJustSwitched = delegate { };

    public ParallelTaskCollection OnWorldIsSwitching
    {
        get { return _onWorldIsSwitching; }
    }

    /// <summary>
    /// Whether the world up is the mothership.
    /// </summary>
    public static bool IsMothership
    {
        get { return _isMothership; }
    }

    /// <summary>
    /// Whether the world up (or, in the mothership, the battle just left) is a multiplayer battle.
    /// </summary>
    public static bool IsMultiplayer()
    {
        return _isMultiplayer;
    }

    public static bool IsActive()
    {
        return _isMultiplayer;
    }

    public static GameModeType GetGameMode()
    {
        return _gameMode;
    }

    /// <summary>
    /// The mothership scene is up and its context has started: the loading screen gives way to it.
    /// </summary>
    public void SpawnMotherShipFromLoadScreen()
    {
        _isMothership = true;
        IsShuttingDown = false;
        OnWorldJustSwitched(true);
    }

    /// <summary>
    /// The battle scene is up: the world has switched in (or out).
    /// </summary>
    public IEnumerator LoadSplashScreen(bool isSwitchingIn)
    {
        yield return null;

        _isMothership = false;
        IsShuttingDown = false;
        OnWorldJustSwitched(isSwitchingIn);
    }

    public void Refresh()
    {
        IsShuttingDown = false;
    }

    /// <summary>
    /// Leaves for the multiplayer battle (or the test mode) of the match.
    /// </summary>
    public IEnumerator SwitchToMatch(MatchInfo matchInfo)
    {
        _gameMode = matchInfo.GetGameMode();
        _isMultiplayer = _gameMode != GameModeType.TestMode && _gameMode != GameModeType.PraticeMode;

        return SwitchWorld(matchInfo.GetName());
    }

    /// <summary>
    /// Leaves for the single-player practice battle with the robot of that tier just saved.
    /// </summary>
    public IEnumerator CreateSimLauncher(uint robotTier)
    {
        _gameMode = GameModeType.PraticeMode;
        _isMultiplayer = false;

        return SwitchWorld(GameModeType.PraticeMode.ToString());
    }

    /// <summary>
    /// Leaves the battle, once its bonuses are flushed, for the mothership.
    /// </summary>
    public IEnumerator RobotPostBonusDestruction(bool showFlushPending)
    {
        return SwitchWorld(LoadingSequence.LevelSceneName);
    }

    IEnumerator SwitchWorld(string sceneName)
    {
        IsShuttingDown = true;

        yield return _onWorldIsSwitching.GetEnumerator();

        _onWorldIsSwitching = new ParallelTaskCollection();

        yield return Application.LoadLevelAsync(sceneName);
    }
}
