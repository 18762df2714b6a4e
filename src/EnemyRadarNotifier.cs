/*
 * The enemy radars of the battle: a radar found, its state, and contacts it gained or lost.
 */
using System;

internal sealed class EnemyRadarNotifier
{
    Action<int, CubeEnemyRadar> _onFound = delegate { };
    Action<int, bool, CubeEnemyRadar> _onState = delegate { };
    Action<int, CubeEnemyRadar> _onContactGained = delegate { };
    Action<int, CubeEnemyRadar> _onContactLost = delegate { };

    public void AddFoundListener(Action<int, CubeEnemyRadar> listener) { _onFound += listener; }
    public void RemoveFoundListener(Action<int, CubeEnemyRadar> listener) { _onFound -= listener; }
    public void AddStateListener(Action<int, bool, CubeEnemyRadar> listener) { _onState += listener; }
    public void RemoveStateListener(Action<int, bool, CubeEnemyRadar> listener) { _onState -= listener; }
    public void AddContactGainedListener(Action<int, CubeEnemyRadar> listener) { _onContactGained += listener; }
    public void RemoveContactGainedListener(Action<int, CubeEnemyRadar> listener) { _onContactGained -= listener; }
    public void AddContactLostListener(Action<int, CubeEnemyRadar> listener) { _onContactLost += listener; }
    public void RemoveContactLostListener(Action<int, CubeEnemyRadar> listener) { _onContactLost -= listener; }

    public void RaiseFound(int id, CubeEnemyRadar radar) { _onFound(id, radar); }
    public void RaiseState(int id, bool ownedByAI, CubeEnemyRadar radar) { _onState(id, ownedByAI, radar); }
    public void RaiseContactGained(int id, CubeEnemyRadar radar) { _onContactGained(id, radar); }
    public void RaiseContactLost(int id, CubeEnemyRadar radar) { _onContactLost(id, radar); }
}
