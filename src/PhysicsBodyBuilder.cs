/*
 * Turns the cubes built for a machine into one physical body: a machine object placed where it
 * spawns, its cubes and their colliders moved under it, and a rigidbody whose mass follows the
 * number of cubes. When cubes are added or shot away, the body's mass follows again.
 */
using Svelto.DataStructures;
using UnityEngine;

internal static class PhysicsBodyBuilder
{
    public static BodyPart BuildPhysicsGroup(WeaponTargetingData entity, FasterList<Transform> transforms, FasterList<CubeData> cubes, Transform[] colliders,
        Vector3 offset, Vector3 position, Quaternion rotation, ChunkStorage chunkStorage, TargetType targetType)
    {
        GameObject machineObject = new GameObject(targetType.ToString());
        machineObject.transform.position = offset;
        machineObject.transform.rotation = rotation;

        ReparentChildren(machineObject.transform, transforms.ToArray());
        if (colliders != null)
        {
            ReparentChildren(machineObject.transform, colliders);
        }

        Rigidbody rigidbody = machineObject.AddComponent<Rigidbody>();
        rigidbody.mass = Mathf.Max(1, cubes.Count);
        rigidbody.centerOfMass = entity.hitHistory.boundsCentre;

        return new BodyPart(machineObject, rigidbody);
    }

    public static void ReparentChildren(Transform parent, Transform[] children)
    {
        for (int i = 0; i < children.Length; i++)
        {
            children[i].SetParent(parent, false);
        }
    }

    /// <summary>
    /// The body's mass goes from the count of cubes it had to the count it has now; its drag
    /// stays what it was when the body was built.
    /// </summary>
    public static void ApplyMotionTo(Rigidbody body, FasterList<CubeData> adds, FasterList<CubeData> removals, int previousCount, int newCount, TargetType targetType, SpreadData properties)
    {
        if (previousCount > 0 && newCount > 0)
        {
            body.mass = body.mass * newCount / previousCount;
        }
        body.drag = properties.Cap;
        body.angularDrag = properties.MinDistance;
    }
}
