/*
 * Derives a machine's world-space size figures from the grid cells its cubes occupy.
 * CalculateBounds fits an axis-aligned box around cube grid positions and returns its center, its
 * larger horizontal side and its height. CalculateRanges measures how far cells reach above, below
 * and in front of a root cube, and CalculateOffsets combines a center with two such reaches into
 * vertical offsets. The methods share no state, so callers pass the outputs of one into the next.
 */
using UnityEngine;
using Svelto.DataStructures;

//To calculate the Footprint, Height and Center
//of a tank given the location of all the cubes that compose it
internal sealed class BoundsCalculator
{
    //footprint is in Unity metric
    //height is in Unity metric
    public void CalculateBounds(FasterList<CubeData> allCubes, TargetType t,
        out Vector3 ucMassCenter, out float footprint, out float height)
    {
        // Seeding with the extreme values lets the first cube set both corners; with an empty list
        // the seeds stay, leaving Min above Max on every axis.
        var Min = Byte3.MaxValue;
        var Max = Byte3.MinValue;
        for (var i = 0; i < allCubes.Count; ++i)
        {
            Min.x = (byte) Mathf.Min(allCubes[i].gridPosition.x, Min.x);
            Max.x = (byte) Mathf.Max(allCubes[i].gridPosition.x, Max.x);
            Min.y = (byte) Mathf.Min(allCubes[i].gridPosition.y, Min.y);
            Max.y = (byte) Mathf.Max(allCubes[i].gridPosition.y, Max.y);
            Min.z = (byte) Mathf.Min(allCubes[i].gridPosition.z, Min.z);
            Max.z = (byte) Mathf.Max(allCubes[i].gridPosition.z, Max.z);
        }

        // Example: Min (2,0,1) and Max (6,3,4) span four cells in x, three in y and three in z,
        // converted by VoxelMath; footprint then takes the x span because it is larger than z.
        Vector3 bboxSize = VoxelMath.ToWorldPosition(Max, t) - VoxelMath.ToWorldPosition(Min, t);
        ucMassCenter = (VoxelMath.ToWorldPosition(Min, t) + VoxelMath.ToWorldPosition(Max, t)) * 0.5f;
        footprint = Mathf.Max(bboxSize.x, bboxSize.z);
        height = bboxSize.y;
    }

    public void CalculateRanges(CubeData rootCube, FasterList<CubeData> allCubes, TargetType target,
        out float highestCube, out float deepestCube, out float forwardCubeDstance,
        ref int indexHighestCube, ref int indexDeepestCube, ref int indexForwardMostCube)
    {
        // The ref indices are not reset, so whatever the caller passes in seeds each extreme, and
        // results can only move further out from those starting values.
        for (var i = 0; i < allCubes.Count; i++)
        {
            var cube = allCubes[i];

            if (cube.gridPosition.y > indexHighestCube)
                indexHighestCube = cube.gridPosition.y;

            if (cube.gridPosition.y < indexDeepestCube)
                indexDeepestCube = cube.gridPosition.y;

            if (cube.gridPosition.z < indexForwardMostCube)
                indexForwardMostCube = cube.gridPosition.z;

            // Extra cells that a cube occupies beyond its grid position are tested too, so
            // multi-cell cubes count at their full extent.
            for (var j = 0; j < cube.occupiedCells.Count; j++)
            {
                Byte3 otherCube = cube.occupiedCells[j];

                if (otherCube.y > indexHighestCube)
                    indexHighestCube = otherCube.y;

                if (otherCube.y < indexDeepestCube)
                    indexDeepestCube = otherCube.y;

                if (otherCube.z < indexForwardMostCube)
                    indexForwardMostCube = otherCube.z;
            }
        }

        // Reaches are measured from the root cube in cells and then scaled; for root y 5 and
        // highest cell y 9, highestCube is four cells in world units.
        highestCube = VoxelMath.ToWorldScale((float) (indexHighestCube - rootCube.gridPosition.y), target);
        deepestCube = VoxelMath.ToWorldScale((float) (rootCube.gridPosition.y - indexDeepestCube), target);
        forwardCubeDstance = VoxelMath.ToWorldScale((float) (rootCube.gridPosition.z - indexForwardMostCube), target);
    }

    public void CalculateOffsets(Vector3 ucMassCenter, float highestCube, float deepestCube,
        TargetType target, out float aircraftAltitude, out float vehicleCalibration)
    {
        aircraftAltitude = VoxelMath.ToWorldScale(highestCube, target) - ucMassCenter.y;
        vehicleCalibration = ucMassCenter.y - VoxelMath.ToWorldScale(deepestCube, target);
    }
}
