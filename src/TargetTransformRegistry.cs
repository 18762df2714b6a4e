/*
 * Maps a target type and id to a Transform using nested dictionaries. Register creates the inner
 * map for a type on first use and overwrites an existing id.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class TargetTransformRegistry
{
    Dictionary<TargetType, Dictionary<int, Transform>> _registeredTarget = new Dictionary<TargetType, Dictionary<int, Transform>>();

    public void Register(TargetType type, int thingToAdd, Transform transform)
    {
        if (!_registeredTarget.ContainsKey(type))
        {
            _registeredTarget[type] = new Dictionary<int, Transform>();
        }

        _registeredTarget[type][thingToAdd] = transform;
    }

    public void Unregister(TargetType type, int controlledEntityId)
    {
        // Throws KeyNotFoundException if nothing of this type was ever registered. Removing an
        // unknown id from a known type does nothing.
        _registeredTarget[type].Remove(controlledEntityId);
    }

    public Transform Get(TargetType type, int id)
    {
        // Throws KeyNotFoundException when either the type or the id is unknown.
        return _registeredTarget[type][id];
    }
}
