/*
 * The instant ray of a weapon: it casts from the muzzle along the aim up to the weapon's range
 * and tells what it hit. A hit on a machine, team base or fusion tower names the target and the
 * live cube struck, and whether the target is the shooter itself, one of its team mates, or
 * protected from it (its own team's base or tower). Shots of the local player's enemies can also
 * hit the local player's machine, whose layer the others' shots leave out.
 */
using UnityEngine;

internal static class HitScan
{
    public static readonly string AllyLayerName = StringResolver.ResolveString(85304115);

    public static readonly string EnemyLayerName = StringResolver.ResolveString(85304148);

    /// <summary>
    /// The layers of the ground and props.
    /// </summary>
    public static readonly int EnvironmentLayerMask = Layers.CollisionMask02;

    public struct RayInput
    {
        public Vector3 origin;
        public Vector3 direction;
        public float range;
    }

    public struct Context
    {
        public TargetObjectProvider targetingSystem;
        public TargetAssignments targetSelector;
        public TargetIndexTable audioPlayer;
        public CameraProbe shotSpawner;
        public string layerName;
        public int targetId;
        public bool isAi;
    }

    public struct RayResult
    {
        public TargetType targetType;
        public int targetId;
        public Vector3 hitPoint;
        public Vector3 normal;
        public bool hitSelf;
        public bool hitProtected;
        public bool hitOwnMachine;
        public CubeRaycaster.RaycastResult hitInfo;
    }

    static readonly CubeRaycaster.RaycastQuery s_CubeQuery = new CubeRaycaster.RaycastQuery();

    public static bool Cast(ref RayInput input, ref Context context, ref RayResult result)
    {
        int layerMask = Layers.CollisionMask07 | 1 << LayerMask.NameToLayer(context.layerName);
        RaycastHit hit;
        if (!Physics.Raycast(input.origin, input.direction, out hit, input.range, layerMask))
        {
            result.targetType = TargetType.Environment;
            result.hitPoint = input.origin + input.direction * input.range;
            return false;
        }
        result.hitPoint = hit.point;
        result.normal = hit.normal;
        result.targetType = TargetTypeUtility.FromLayer(hit.collider.gameObject.layer);
        if (TargetTypeUtility.IsDamageable(result.targetType))
        {
            ResolveTarget(hit, ref input, ref context, ref result);
        }
        return true;
    }

    static void ResolveTarget(RaycastHit hit, ref RayInput input, ref Context context, ref RayResult result)
    {
        GameObject root = GameObjectUtility.GetRootObject(hit.collider.transform);
        result.targetId = context.targetingSystem.FindTargetId(result.targetType, root);
        Rigidbody body = GameObjectUtility.FindRigidbodyInParents(hit.collider.transform);
        ChunkStorage storage = context.shotSpawner.FindGrid(result.targetType, result.targetId);
        if (body == null || storage == null || !context.audioPlayer.Contains(result.targetType, result.targetId))
        {
            result.targetType = TargetType.Environment;
            return;
        }
        s_CubeQuery.Configure(hit.point, body, hit.point, input.direction, input.range, storage, result.targetType, null);
        if (!CubeRaycaster.TryRaycastCube(s_CubeQuery, ref result.hitInfo))
        {
            result.targetType = TargetType.Environment;
            return;
        }
        int owner = context.audioPlayer.Get(result.targetType, result.targetId);
        int shooterTeam = context.targetSelector.GetTargetSlot(TargetType.Player, context.targetId);
        if (result.targetType == TargetType.Player)
        {
            result.hitSelf = owner == context.targetId;
            result.hitOwnMachine = !result.hitSelf && context.targetSelector.GetTargetSlot(TargetType.Player, owner) == shooterTeam;
        }
        else
        {
            result.hitProtected = owner == shooterTeam;
        }
    }
}
