/*
 * Which targets are in play: a machine is added when it spawns and taken out when it is
 * destroyed or leaves. Everything that must skip dead targets (weapons, the pause menu, the
 * snapshot sender, the spectator camera) asks it.
 */
using System.Collections.Generic;

internal sealed class ITargetRegistry
{
    readonly Dictionary<TargetType, List<int>> _alive = new Dictionary<TargetType, List<int>>();

    List<int> Of(TargetType type)
    {
        List<int> ids;
        if (!_alive.TryGetValue(type, out ids))
        {
            ids = new List<int>();
            _alive.Add(type, ids);
        }
        return ids;
    }

    public void Register(TargetType type, int id)
    {
        if (!Of(type).Contains(id))
        {
            Of(type).Add(id);
        }
    }

    /// <summary>
    /// The target is out of play.
    /// </summary>
    public void TakeOutOfPlay(TargetType type, int id)
    {
        Of(type).Remove(id);
    }

    public bool IsAlive(TargetType type, int id)
    {
        return Of(type).Contains(id);
    }

    public bool Contains(TargetType type, int id)
    {
        return IsAlive(type, id);
    }

    public bool IsRealityTargetActive(TargetType type, int id)
    {
        return IsAlive(type, id);
    }

    public bool IsValidLevelData(TargetType type, int id)
    {
        return IsAlive(type, id);
    }

    /// <summary>
    /// The target is not in play (destroyed, not spawned yet, or gone).
    /// </summary>
    public bool IsTargetDead(TargetType type, int id)
    {
        return !IsAlive(type, id);
    }

    public bool IsDestroyed(TargetType type, int id)
    {
        return IsTargetDead(type, id);
    }

    public bool IsRegistered(TargetType type, int id)
    {
        return IsTargetDead(type, id);
    }

    /// <summary>
    /// The targets of that type in play.
    /// </summary>
    public IList<int> GetTargetsInPlay(TargetType type)
    {
        return Of(type).AsReadOnly();
    }

    public IList<int> GetAllMachines(TargetType type)
    {
        return GetTargetsInPlay(type);
    }

    public IList<int> GetIds(TargetType type)
    {
        return GetTargetsInPlay(type);
    }
}
