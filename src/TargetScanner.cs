/*
 * For each target within a radius, finds the closest voxel cube a ray from the origin reaches.
 * ScanTargets gathers colliders on the scan layers with an overlap sphere, casts a cube ray toward
 * each damageable one, and keeps the nearest hit per target id, split into players, team bases and
 * fusion towers. The raycast query and result are static and reused by every call, each call
 * overwriting them.
 */
using System.Collections.Generic;
using UnityEngine;

internal static class TargetScanner
{
    /// <summary>
    /// Bit mask of the four layers passed to the overlap query.
    /// </summary>
    public static int scanLayerMask = (1 << Layers.LayerIndex06) | (1 << Layers.LayerIndex04) | (1 << Layers.LayerIndex19) | (1 << Layers.LayerIndex21);


    static CubeRaycaster.RaycastQuery s_RaycastQuery = new CubeRaycaster.RaycastQuery();
    static CubeRaycaster.RaycastResult s_RaycastResult = default(CubeRaycaster.RaycastResult);

    public sealed class ScanResult
    {
        public CubeData Cube;
        public float Distance;
    }

    public sealed class ScanQuery
    {
        public Vector3 Origin;
        public float Radius;
    }

    public sealed class ScanResults
    {
        public Dictionary<int, ScanResult> nearestPlayers = new Dictionary<int, ScanResult>();
        public Dictionary<int, ScanResult> teamBases = new Dictionary<int, ScanResult>();
        public Dictionary<int, ScanResult> fusionTowers = new Dictionary<int, ScanResult>();
    }

    public sealed class ScanServices
    {
        public TargetObjectProvider targetRegistry;
        public BodyLookup rigidbodyRegistry;
        public CameraProbe fieldLookup;
    }

    public static void ScanTargets(ScanQuery query, ScanServices services, ref ScanResults results)
    {
        // The passed results object stays the same but gets fresh dictionaries, so earlier results
        // are dropped.
        results.nearestPlayers = new Dictionary<int, ScanResult>();
        results.teamBases = new Dictionary<int, ScanResult>();
        results.fusionTowers = new Dictionary<int, ScanResult>();
        Vector3 origin = query.Origin;
        Collider[] colliders = Physics.OverlapSphere(origin, query.Radius, scanLayerMask);

        foreach (Collider collider in colliders)
        {
            Transform col_transform = collider.transform;
            // Aims from the origin at the collider's transform; for a box collider the rotated box
            // center is added, so the ray heads for the box's middle.
            Vector3 raydir = col_transform.position - origin;

            if (collider is BoxCollider)
            {
                raydir += col_transform.rotation * (collider as BoxCollider).center;
            }

            // Colliders on layers whose target type is not damageable are skipped.
            TargetType targetType = TargetTypeUtility.FromLayer(col_transform.gameObject.layer);
            if (TargetTypeUtility.IsDamageable(targetType))
            {
                GameObject colGO = GameObjectUtility.GetRootObject(col_transform);
                int id = services.targetRegistry.FindTargetId(targetType, colGO);
                ChunkStorage destroyedPositions = services.fieldLookup.FindGrid(targetType, id);
                Rigidbody rigidbody = services.rigidbodyRegistry.GetRigidbody(targetType, id);
                // The ray starts at the origin, points toward the collider and is limited to the
                // scan radius, using the target's rigidbody and grid.
                s_RaycastQuery.Configure(origin, rigidbody, origin, raydir.normalized, query.Radius,
                    destroyedPositions, targetType, null);

                if (CubeRaycaster.TryRaycastCube(s_RaycastQuery, ref s_RaycastResult))
                {
                    ScanResult info = new ScanResult();
                    // Only a ray that hits a cube produces a result, and the cube data comes from
                    // the grid cell it reached.
                    info.Cube = destroyedPositions.GetCube(s_RaycastResult.hitCell).GetData();

                    if (TargetTypeUtility.IsDamageable(targetType))
                    {
                        Vector3 finalCenterOfMass = VoxelMath.GetWorldPosition(s_RaycastResult.hitCell, services.rigidbodyRegistry.GetRigidbody(targetType, id), targetType);
                        // Distance is measured to the world position of the hit cell, not to the
                        // collider. Damageable types other than team base, fusion tower and player
                        // are measured but stored nowhere.
                        info.Distance = (finalCenterOfMass - origin).magnitude;

                        if (targetType == TargetType.TeamBase)
                        {
                            ScanResult existingBase;
                            // One entry per id: a later collider of the same target replaces it
                            // only when closer. Example: hits at 4.0 and then 2.5 for one team
                            // base leave 2.5.
                            if (!results.teamBases.TryGetValue(id, out existingBase) || info.Distance < existingBase.Distance)
                            {
                                results.teamBases[id] = info;
                            }
                        }
                        else if (targetType == TargetType.FusionTower)
                        {
                            ScanResult existingTower;
                            if (!results.fusionTowers.TryGetValue(id, out existingTower) || info.Distance < existingTower.Distance)
                            {
                                results.fusionTowers[id] = info;
                            }
                        }
                        else if (targetType == TargetType.Player)
                        {
                            // Same nearest-wins rule for players, written as add-if-absent, then
                            // replace-if-closer.
                            if (!results.nearestPlayers.ContainsKey(id))
                            {
                                results.nearestPlayers[id] = info;
                            }
                            else if (info.Distance < results.nearestPlayers[id].Distance)
                            {
                                results.nearestPlayers[id] = info;
                            }
                        }
                    }
                }
            }
        }
    }
}
