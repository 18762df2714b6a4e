/*
 * Walks voxel grids along a ray with a 3D Bresenham line. TryRaycastVoxel starts from a physics
 * hit, converts it into the hit body's local voxel space, and returns the grid position of the
 * first occupied cell. MarkVoxelsAlongRay starts from a known voxel and records distinct cube data
 * along the ray until a requested count is used up. Both step the axis with the largest change
 * once per iteration and step the other two when their error terms turn positive, capped by the
 * grid's size along that driving axis.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class VoxelRaycast
{
    public VoxelRaycast()
    {
    }

    /// <summary>
    /// Returns false with hitByPlayerId set to -1 when no rigidbody sits above the collider.
    /// Otherwise hitByPlayerId and storage are set even when no cell is found.
    /// </summary>
    public static bool TryRaycastVoxel(RaycastHit hit, Vector3 origin, Vector3 direction, float range, CameraProbe cameraProbe, TargetObjectProvider targetProvider, TargetType targetType, Byte3? dontDestroy, ref Byte3 hitCoordinate, ref int hitByPlayerId, ref ChunkStorage storage)
    {
        int num;
        int num2;
        int num3;
        int num4;
        int num5;
        int num6;
        Rigidbody rigidbody = GameObjectUtility.FindRigidbodyInParents(hit.collider.transform);
        if (rigidbody == null)
        {
            hitByPlayerId = -1;
            return false;
        }
        Vector3 normalized = direction.normalized;
        GameObject gameObject = GameObjectUtility.GetRootObject(rigidbody.transform);
        hitByPlayerId = targetProvider.PlayerIdOf(TargetType.Player, gameObject);
        Quaternion lhs = Quaternion.Inverse(rigidbody.rotation);
        // The hit point is moved 0.02 units further along the ray, made relative to the body's
        // position, and unrotated into the body's local frame.
        Vector3 vector = lhs * (normalized * 0.02f + hit.point - rigidbody.position);
        Vector3 vector2 = VoxelMath.ToVoxelScale(vector, targetType);
        // The direction is unrotated the same way, so the start point and the step direction share
        // the body's frame.
        Vector3 direction2 = lhs * direction.normalized;
        storage = cameraProbe.GetStorage(TargetType.Player, hitByPlayerId);
        // Only the range left after the hit point is walked, in voxel units: a range of 10 with
        // the hit 4 units away leaves 6 units to scale.
        float distance = VoxelMath.ToVoxelScale(range - Vector3.Distance(origin, hit.point), targetType);
        Vector3 vector3 = vector2 + direction2 * distance;
        // Flooring maps positions to cell indices; negative values floor downward, so -0.5 becomes
        // cell -1.
        Int3 int2 = new Int3(Mathf.FloorToInt(vector2.x), Mathf.FloorToInt(vector2.y), Mathf.FloorToInt(vector2.z));
        Int3 int4 = new Int3(Mathf.FloorToInt(vector3.x), Mathf.FloorToInt(vector3.y), Mathf.FloorToInt(vector3.z));
        int dx = int4.x - int2.x;
        int dy = int4.y - int2.y;
        int dz = int4.z - int2.z;
        int ax = Mathf.Abs(dx);
        int ay = Mathf.Abs(dy);
        int az = Mathf.Abs(dz);
        int a2 = ax * 2;
        int a3 = ay * 2;
        int a4 = az * 2;
        // Each step sign is -1 or +1. A zero delta counts as +1, but a minor axis with zero delta
        // is never stepped, because its error never turns positive.
        int num7;
        if (dx < 0)
        {
            num7 = -1;
        }
        else
        {
            num7 = 1;
        }
        int posX = num7;
        int num8;
        if (dy < 0)
        {
            num8 = -1;
        }
        else
        {
            num8 = 1;
        }
        int posY = num8;
        int num9;
        if (dz < 0)
        {
            num9 = -1;
        }
        else
        {
            num9 = 1;
        }
        int posZ = num9;
        // The driving axis is the one with the largest change, with ties going to x and then to y.
        // The z branch needs z to be strictly largest, which is the only case the earlier tests
        // leave.
        if (ax >= ay && ax >= az)
        {
            num = a3 - ax;
            num2 = a4 - ax;
            // Visits ax + 1 cells, but never more than the grid's x size. From (0,0,0) to (4,2,0),
            // the y error starts at 4 - 4 = 0, and the cells (0,0,0), (1,0,0), (2,1,0), (3,1,0)
            // and (4,2,0) are checked in turn.
            for (num6 = 0; num6 <= ax && num6 < storage.GetDimensions().x; num6++)
            {
                Cube cube = storage.GetCube(int2);
                // A cell counts as a hit only if it holds a cube with data, and the result is that
                // cube's own grid position, not the walked index.
                if (cube != null && cube.GetData() != null)
                {
                    hitCoordinate = cube.GetGridPosition();
                    return true;
                }
                // A positive error steps the minor axis and subtracts twice the major delta; every
                // iteration then adds twice the minor delta.
                if (num > 0f)
                {
                    int2.y += posY;
                    num -= a2;
                }
                if (num2 > 0f)
                {
                    int2.z += posZ;
                    num2 -= a2;
                }
                num += a3;
                num2 += a4;
                int2.x += posX;
            }
        }
        else if (ay >= ax && ay >= az)
        {
            // The same walk with y as the driving axis, and x and z as the minor axes.
            num3 = a2 - ay;
            num4 = a4 - ay;
            for (num6 = 0; num6 <= ay && num6 < storage.GetDimensions().y; num6++)
            {
                Cube cube = storage.GetCube(int2);
                if (cube != null && cube.GetData() != null)
                {
                    hitCoordinate = cube.GetGridPosition();
                    return true;
                }
                if (num3 > 0f)
                {
                    int2.x += posX;
                    num3 -= a3;
                }
                if (num4 > 0f)
                {
                    int2.z += posZ;
                    num4 -= a3;
                }
                num3 += a2;
                num4 += a4;
                int2.y += posY;
            }
        }
        else if (az > ax && az > ay)
        {
            // The same walk with z as the driving axis.
            num5 = a2 - az;
            int num10 = a3 - az;
            for (num6 = 0; num6 <= az && num6 < storage.GetDimensions().z; num6++)
            {
                Cube cube = storage.GetCube(int2);
                if (cube != null && cube.GetData() != null)
                {
                    hitCoordinate = cube.GetGridPosition();
                    return true;
                }
                if (num5 > 0f)
                {
                    int2.x += posX;
                    num5 -= a4;
                }
                if (num10 > 0f)
                {
                    int2.y += posY;
                    num10 -= a4;
                }
                num5 += a2;
                num10 += a3;
                int2.z += posZ;
            }
        }
        // Reached when the walk reaches the line's end or the grid size without finding a filled
        // cell.
        return false;
    }

    /// <summary>
    /// Adds one map entry per distinct cube data met, valued at the count left after taking from
    /// it. Data already in map is skipped, and the walk stops once the taken total reaches howMany.
    /// </summary>
    public static void MarkVoxelsAlongRay(Byte3 origin, ChunkStorage storage, int howMany, Vector3 direction, float distance, ref Dictionary<CubeData, int> map)
    {
        int currentMaxDestroyablePlayerCubes = 0;
        Byte3 start = origin;
        // Unlike TryRaycastVoxel, distance is used as given, without voxel scaling, and the walk
        // starts in origin's own cell.
        Vector3 position = origin.ToVector3() + direction * distance;
        Int3 destination = new Int3(Mathf.FloorToInt(position.x), Mathf.FloorToInt(position.y), Mathf.FloorToInt(position.z));
        Int3 int2 = new Int3(start.x, start.y, start.z);
        int dx = destination.x - int2.x;
        int dy = destination.y - int2.y;
        int dz = destination.z - int2.z;
        int ax = Mathf.Abs(dx);
        int ay = Mathf.Abs(dy);
        int az = Mathf.Abs(dz);
        int a2 = ax << 1;
        int a3 = ay << 1;
        int a4 = az << 1;
        int num;
        int num2;
        int num3;
        if (dx < 0)
        {
            num = -1;
        }
        else
        {
            num = 1;
        }
        int posX = num;
        if (dy < 0)
        {
            num2 = -1;
        }
        else
        {
            num2 = 1;
        }
        int posY = num2;
        if (dz < 0)
        {
            num3 = -1;
        }
        else
        {
            num3 = 1;
        }
        int posZ = num3;
        if (ax >= ay && ax >= az)
        {
            float errorY = a3 - ax;
            float errorZ = a4 - ax;
            int limit = storage.GetDimensions().x;
            for (int i = 0; i <= ax && i < limit; i++)
            {
                Cube cube = storage.GetCube(int2);
                // The ContainsKey test skips data already recorded, which also keeps
                // Dictionary.Add in AddToMap from throwing on a duplicate key.
                if (cube != null && cube.GetData() != null && !map.ContainsKey(cube.GetData()))
                {
                    AddToMap(cube.GetData(), howMany, ref currentMaxDestroyablePlayerCubes, ref map);
                    // Stops as soon as exactly howMany have been taken; with howMany at 0, this
                    // happens after the first recorded data, which is stored with its full count.
                    if (currentMaxDestroyablePlayerCubes == howMany)
                    {
                        return;
                    }
                }
                if (errorY > 0f)
                {
                    int2.y += posY;
                    errorY -= a2;
                }
                if (errorZ > 0f)
                {
                    int2.z += posZ;
                    errorZ -= a2;
                }
                errorY += a3;
                errorZ += a4;
                int2.x += posX;
            }
        }
        else if (ay >= ax && ay >= az)
        {
            // The same traversal as the x branch, with y as the driving axis.
            float errorX = a2 - ay;
            float errorZ = a4 - ay;
            int limit = storage.GetDimensions().y;
            for (int i = 0; i <= ay && i < limit; i++)
            {
                Cube cube = storage.GetCube(int2);
                if (cube != null && cube.GetData() != null && !map.ContainsKey(cube.GetData()))
                {
                    AddToMap(cube.GetData(), howMany, ref currentMaxDestroyablePlayerCubes, ref map);
                    if (currentMaxDestroyablePlayerCubes == howMany)
                    {
                        return;
                    }
                }
                if (errorX > 0f)
                {
                    int2.x += posX;
                    errorX -= a3;
                }
                if (errorZ > 0f)
                {
                    int2.z += posZ;
                    errorZ -= a3;
                }
                errorX += a2;
                errorZ += a4;
                int2.y += posY;
            }
        }
        else if (az > ax && az > ay)
        {
            // The same traversal with z as the driving axis.
            float errorX = a2 - az;
            float errorY = a3 - az;
            int limit = storage.GetDimensions().z;
            for (int i = 0; i <= az && i < limit; i++)
            {
                Cube cube = storage.GetCube(int2);
                if (cube != null && cube.GetData() != null && !map.ContainsKey(cube.GetData()))
                {
                    AddToMap(cube.GetData(), howMany, ref currentMaxDestroyablePlayerCubes, ref map);
                    if (currentMaxDestroyablePlayerCubes == howMany)
                    {
                        return;
                    }
                }
                if (errorX > 0f)
                {
                    int2.x += posX;
                    errorX -= a4;
                }
                if (errorY > 0f)
                {
                    int2.y += posY;
                    errorY -= a4;
                }
                errorX += a2;
                errorY += a3;
                int2.z += posZ;
            }
        }
    }

    private static void AddToMap(CubeData dc, int howMany, ref int currentMaxDestroyablePlayerCubes, ref Dictionary<CubeData, int> map)
    {
        // Takes no more than is still needed. With howMany at 5, a first count of 3 is taken in
        // full (total 3, stored 0), and a next count of 4 gives min(4, 2) = 2 (total 5, stored 2).
        int num = Mathf.Min(dc.count, howMany - currentMaxDestroyablePlayerCubes);
        currentMaxDestroyablePlayerCubes += num;
        map.Add(dc, dc.count - num);
    }
}
