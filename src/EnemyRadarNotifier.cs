/*
 * The enemy radars of the battle: a radar found, its state, and contacts it gained or lost.
 */
using System;

internal sealed class EnemyRadarNotifier
{
    Action<int, CubeEnemyRadar> _onFound = delegate { };
    Action<int, bool, CubeEnemyRadar> _onState = delegate { };
    Action<int, CubeEnemyRadar> _onLost = delegate { };
    Action<int, CubeEnemyRadar> _onUpdated = delegate { };

    public void AddFoundListener(Action<int, CubeEnemyRadar> listener) { _onFound += listener; }
    public void RemoveFoundListener(Action<int, CubeEnemyRadar> listener) { _onFound -= listener; }
    public void AddStateListener(Action<int, bool, CubeEnemyRadar> listener) { _onState += listener; }
    public void RemoveStateListener(Action<int, bool, CubeEnemyRadar> listener) { _onState -= listener; }
    public void AddLostListener(Action<int, CubeEnemyRadar> listener) { _onLost += listener; }
    public void RemoveLostListener(Action<int, CubeEnemyRadar> listener) { _onLost -= listener; }
    public void AddUpdatedListener(Action<int, CubeEnemyRadar> listener) { _onUpdated += listener; }
    public void RemoveUpdatedListener(Action<int, CubeEnemyRadar> listener) { _onUpdated -= listener; }

    public void RaiseFound(int id, CubeEnemyRadar radar) { _onFound(id, radar); }
    public void RaiseState(int id, bool ownedByAI, CubeEnemyRadar radar) { _onState(id, ownedByAI, radar); }
    public void RaiseLost(int id, CubeEnemyRadar radar) { _onLost(id, radar); }
    public void RaiseUpdated(int id, CubeEnemyRadar radar) { _onUpdated(id, radar); }
}
