/*
 * The scene object of each target (machine, team base, fusion tower) by type and id, and the id
 * of the target an object belongs to: a part of a machine finds its machine through its parents.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class TargetObjectProvider
{
    readonly Dictionary<TargetType, Dictionary<int, GameObject>> _objects = new Dictionary<TargetType, Dictionary<int, GameObject>>();

    Dictionary<int, GameObject> Of(TargetType type)
    {
        Dictionary<int, GameObject> objects;
        if (!_objects.TryGetValue(type, out objects))
        {
            objects = new Dictionary<int, GameObject>();
            _objects.Add(type, objects);
        }
        return objects;
    }

    public void Register(TargetType type, int id, GameObject target)
    {
        Of(type)[id] = target;
    }

    public void AddTarget(TargetType type, int id, GameObject target)
    {
        Register(type, id, target);
    }

    public void RemoveTarget(TargetType type, int id)
    {
        Of(type).Remove(id);
    }

    public GameObject GetTargetObject(TargetType type, int id)
    {
        GameObject target;
        return Of(type).TryGetValue(id, out target) ? target : null;
    }

    public GameObject GetObject(TargetType type, int id)
    {
        return GetTargetObject(type, id);
    }

    /// <summary>
    /// The id of the target the object is, or is part of; -1 when it belongs to none.
    /// </summary>
    public int FindTargetId(TargetType type, GameObject part)
    {
        for (Transform current = part != null ? part.transform : null; current != null; current = current.parent)
        {
            foreach (KeyValuePair<int, GameObject> target in Of(type))
            {
                if (target.Value == current.gameObject)
                {
                    return target.Key;
                }
            }
        }
        return -1;
    }

    public int GetInstanceId(TargetType type, GameObject part)
    {
        return FindTargetId(type, part);
    }

    public int FindPlayerID(TargetType type, GameObject part)
    {
        return FindTargetId(type, part);
    }

    public int PlayerIdOf(TargetType type, GameObject part)
    {
        return FindTargetId(type, part);
    }

    public int GetPlayerId(TargetType type, GameObject part)
    {
        return FindTargetId(type, part);
    }

    public int Choose(TargetType type, GameObject part)
    {
        return FindTargetId(type, part);
    }

    public bool IsPartOfTarget(TargetType type, GameObject part)
    {
        return FindTargetId(type, part) != -1;
    }
}
