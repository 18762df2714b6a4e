/*
 * Tells when the battle starts (the lobby closes) and when it finishes (it has a result).
 */
using System;
using Svelto.ES.Legacy;
using Svelto.IoC;
using Svelto.Ticker;

internal sealed class FrameworkLifecycleHub : IEngine, ITickable
{
    Action _onGameStarted = delegate { };
    Action _onGameFinished = delegate { };
    bool _started;
    bool _finished;

    [Inject]
    internal LobbyStartTimer Lobby { private get; set; }

    [Inject]
    internal GameStateHolder GameState { private get; set; }

    public void AddOnGameStartedAction(Action action) { _onGameStarted += action; }
    public void RemoveOnGameStartedAction(Action action) { _onGameStarted -= action; }
    public void AddOnGameFinishedAction(Action action) { _onGameFinished += action; }
    public void RemoveOnGameFinishedAction(Action action) { _onGameFinished -= action; }

    public void Tick(float deltaSec)
    {
        if (!_started && Lobby.IsClosed())
        {
            _started = true;
            _onGameStarted();
        }
        if (_started && !_finished && GameState.HasResult())
        {
            _finished = true;
            _onGameFinished();
        }
    }

    public Type[] AcceptedComponents()
    {
        return new Type[0];
    }

    public void Add(IComponent component)
    {
    }

    public void Remove(IComponent component)
    {
    }
}
