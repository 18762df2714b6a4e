/*
 * Keeps a body's mass in step with its cubes: cubes brought back add to it, cubes knocked off
 * take from it (one unit of mass a cube, as the body was built).
 */
using Svelto.DataStructures;
using UnityEngine;

internal sealed class CubePhysicsApplier
{
    public void Apply(Rigidbody body, FasterList<CubeData> revived, FasterList<CubeData> healed, int targetId, TargetType targetType)
    {
        body.mass += revived.Count;
    }

    public void ApplyForces(Rigidbody body, FasterList<CubeData> detached, FasterList<CubeData> rootParts, int targetId, TargetType targetType)
    {
        body.mass = Mathf.Max(1f, body.mass - detached.Count);
    }
}
