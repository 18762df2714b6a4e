using System.Collections.Generic;

internal sealed class TargetRegistry
{
    private Dictionary<TargetType, Dictionary<int, ColliderPoolManager>> _targets = new Dictionary<TargetType, Dictionary<int, ColliderPoolManager>>();

    public TargetRegistry()
    {
    }

    public void Register(TargetType type, int id, ColliderPoolManager target)
    {
        if (!_targets.ContainsKey(type))
        {
            _targets[type] = new Dictionary<int, ColliderPoolManager>();
        }

        _targets[type].Add(id, target);
    }

    public void Unregister(TargetType type, int id)
    {
        _targets[type].Remove(id);
    }

    public ColliderPoolManager Lookup(TargetType type, int id)
    {
        return _targets[type][id];
    }
}
