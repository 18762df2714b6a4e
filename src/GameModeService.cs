/*
 * The game mode the player has picked for the next battle (Normal until one is picked), with the
 * listeners that hear when it changes.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class GameModeService
{
    GameModeType _gameMode = GameModeType.Normal;
    Action<GameModeType> _onGameModeChanged = delegate { };

    public GameModeType GetGameMode()
    {
        return _gameMode;
    }

    public void SetGameMode(GameModeType gameMode)
    {
        if (_gameMode != gameMode)
        {
            _gameMode = gameMode;
            _onGameModeChanged(gameMode);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddGameModeChangedListener(Action<GameModeType> listener)
    {
        _onGameModeChanged += listener;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveGameModeChangedListener(Action<GameModeType> listener)
    {
        _onGameModeChanged -= listener;
    }
}
