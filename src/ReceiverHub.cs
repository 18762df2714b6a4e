/*
 * The radar receivers of the local team and the enemy radars in the battle: a radar is listed
 * while it works (from being found until its state changes, when it goes off) if it belongs to a
 * machine of the other team, so that receivers can look for radars around them.
 */
using System.Collections.Generic;
using Svelto.IoC;

internal sealed class ReceiverHub : ComponentBase2
{
    readonly List<CubeRadarReceiver> _receivers = new List<CubeRadarReceiver>();
    readonly List<CubeEnemyRadar> _enemyRadars = new List<CubeEnemyRadar>();

    [Inject]
    internal EnemyRadarNotifier Radars { private get; set; }

    [Inject]
    internal TargetAssignments Teams { private get; set; }

    [Inject]
    internal TargetIndexTable PlayerIds { private get; set; }

    public void OnDependenciesInjected()
    {
        Radars.AddFoundListener(OnRadarFound);
        Radars.AddStateListener(OnRadarOff);
    }

    public void AddReceiverObject(CubeRadarReceiver receiver)
    {
        _receivers.Add(receiver);
    }

    public void RemoveReceiverObject(CubeRadarReceiver receiver)
    {
        _receivers.Remove(receiver);
    }

    public List<CubeEnemyRadar> GetEnemyRadarList()
    {
        return _enemyRadars;
    }

    void OnRadarFound(int machineId, CubeEnemyRadar radar)
    {
        int playerId = PlayerIds.Get(TargetType.Player, machineId);
        if (!Teams.IsSameSlotAsPlayer(TargetType.Player, playerId) && !_enemyRadars.Contains(radar))
        {
            _enemyRadars.Add(radar);
        }
    }

    void OnRadarOff(int machineId, bool ownedByAI, CubeEnemyRadar radar)
    {
        _enemyRadars.Remove(radar);
    }
}
