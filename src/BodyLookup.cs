/*
 * The rigidbody of each target by type and id.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class BodyLookup
{
    readonly Dictionary<TargetType, Dictionary<int, Rigidbody>> _bodies = new Dictionary<TargetType, Dictionary<int, Rigidbody>>();

    Dictionary<int, Rigidbody> Of(TargetType type)
    {
        Dictionary<int, Rigidbody> bodies;
        if (!_bodies.TryGetValue(type, out bodies))
        {
            bodies = new Dictionary<int, Rigidbody>();
            _bodies.Add(type, bodies);
        }
        return bodies;
    }

    public void Register(TargetType type, int id, Rigidbody body)
    {
        Of(type)[id] = body;
    }

    public void AddBody(TargetType type, int id, Rigidbody body)
    {
        Register(type, id, body);
    }

    public void RemoveBody(TargetType type, int id)
    {
        Of(type).Remove(id);
    }

    public Rigidbody GetRigidbody(TargetType type, int id)
    {
        Rigidbody body;
        return Of(type).TryGetValue(id, out body) ? body : null;
    }

    public Rigidbody GetRigidBodyForTagetType(TargetType type, int id)
    {
        return GetRigidbody(type, id);
    }

    public Rigidbody GetRigidBodyByTeamId(TargetType type, int id)
    {
        return GetRigidbody(type, id);
    }

    public Rigidbody Find(TargetType type, int id)
    {
        return GetRigidbody(type, id);
    }
}
