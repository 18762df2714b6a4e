/*
 * The keys that start a battle from the mothership: the primary key a matchmaking battle, the
 * game-mode key a classic battle and the fourth action key a pit battle. A key works only while
 * every shortcut is allowed and the mode can be played; it picks the mode and opens the battle
 * countdown.
 */
internal sealed class GameModeShortcuts : PrimaryInputComponent, GameModeComponent, QuaternaryInputComponent
{
    readonly GuiScreenController _screens;
    readonly NormalModeAvailability _normalMode;
    readonly ClassicModeAvailability _classicMode;
    readonly PitModeAvailability _pitMode;
    readonly GameModeService _gameModes;

    public GameModeShortcuts(GuiScreenController screens, NormalModeAvailability normalMode, ClassicModeAvailability classicMode, PitModeAvailability pitMode, GameModeService gameModes)
    {
        _screens = screens;
        _normalMode = normalMode;
        _classicMode = classicMode;
        _pitMode = pitMode;
        _gameModes = gameModes;
    }

    public void OnPrimaryInput()
    {
        StartBattle(GameModeType.Normal, _normalMode.CanPlayMatchmakingBattle());
    }

    public void OnGameModeInput()
    {
        StartBattle(GameModeType.ClassicMode, _classicMode.CanPlayClassicGameMode());
    }

    public void OnQuaternaryInput()
    {
        StartBattle(GameModeType.Pit, _pitMode.CanUsePit());
    }

    void StartBattle(GameModeType gameMode, GameModeAvailabilityState availability)
    {
        if (_screens.GetShortCutMode() != ShortCutMode.AllShortCuts || availability != GameModeAvailabilityState.Enabled)
        {
            return;
        }

        _gameModes.SetGameMode(gameMode);
        _screens.ShowScreen(GuiScreens.BattleCountdown, GuiInputType.Show);
    }
}
