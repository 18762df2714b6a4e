/*
 * Tracks whether the robot holds any cube whose type is both used on robots and a weapon, and
 * marks every color-affected cube to match. Add and remove listeners on the cube registry keep a
 * running count of those cubes. Each change in the count rescans all cubes, sets each
 * color-affected cube's incompatibility flag and, while the count is above zero, collects the cube
 * in the list that GetAffectedCubes exposes. Suspend and Resume only control pruning of that list
 * on removal, and Resume resets the list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Svelto.IoC;
using UnityEngine;

sealed class AffectedCubeTracker : ComponentBase2
{
    /// <summary>
    /// Number of placed cubes that pass IsIncompatibilityType; HasInsideCubes is true while it is
    /// above zero.
    /// </summary>
    int incompatibilityCount;
    /// <summary>
    /// Set by Suspend; while it is true, removed cubes stay in incompatibleCubeViews, but refreshes
    /// still run.
    /// </summary>
    bool frozen;
    [Inject]
    public ChunkStorage CubeRegistry { private get; set; }
    [Inject]
    public CubePowerTable CubeTypeRules { private get; set; }
    readonly Svelto.DataStructures.FasterList<CubeData> incompatibleCubeViews = new Svelto.DataStructures.FasterList<CubeData>();

    public void OnDependenciesInjected()
    {
        CubeRegistry.RegisterCubeAddedListener((Byte3 gridLocation, Cube cube) =>
        {
            if (IsIncompatibilityType(cube))
            {
                incompatibilityCount++;
                RefreshAffectedCubes();
            }
            else if (HasInsideCubes() && CubeTypeRules.IsColorAffected(cube.GetCubeData().GetTypeData().cubeType))
            {
                // A new color-affected cube is handled only while the count is above zero;
                // otherwise the tracker leaves it untouched.
                UpdateCube(cube.GetCubeData(), cube.GetCubeData().position);
            }
        });
        CubeRegistry.RegisterCubeRemovedListener(OnCubeRemoved);
    }

    void OnCubeRemoved(Byte3 gridLocation, Cube cube)
    {
        if (IsIncompatibilityType(cube))
        {
            incompatibilityCount--;
            RefreshAffectedCubes();
        }
        else if (!frozen && incompatibleCubeViews.Count > 0)
        {
            incompatibleCubeViews.Remove(cube.GetCubeData());
        }
    }

    public bool HasInsideCubes()
    {
        return incompatibilityCount > 0;
    }

    public bool HasAffectedCubes()
    {
        return incompatibleCubeViews.Count > 0;
    }

    public ReadOnlyCollection<CubeData> GetAffectedCubes()
    {
        return incompatibleCubeViews.AsReadOnly();
    }

    public void Suspend()
    {
        frozen = true;
    }

    public void Resume()
    {
        incompatibleCubeViews.Clear();
        frozen = false;
    }

    bool IsIncompatibilityType(Cube cube)
    {
        CubeTypeID cubeTypeID = cube.GetCubeData().GetTypeData().cubeType;
        return CubeTypeRules.IsCubeUsedOnRobot(cubeTypeID) && CubeTypeRules.IsWeapon(cubeTypeID);
    }

    void RefreshAffectedCubes()
    {
        // Clearing first means repeated refreshes rebuild the list instead of adding duplicates.
        // When the count has reached zero, the list stays empty and every flag is set to false.
        incompatibleCubeViews.Clear();
        HashSet<CubeData> allCubes = CubeRegistry.GetAllCubes();
        foreach (CubeData cubeData in allCubes)
        {
            if (CubeTypeRules.IsColorAffected(cubeData.GetTypeData().cubeType))
            {
                UpdateCube(cubeData, cubeData.position);
            }
        }
    }

    void UpdateCube(CubeData cubeData, Byte3 gridLocation)
    {
        GameObject cubeObject = CubeRegistry.GetCubeObjectAt(gridLocation);
        if (cubeObject != null)
        {
            cubeObject.GetComponent<CubeColorUpdater>().isIncompatibleWithMegabot = HasInsideCubes();
        }
        if (HasInsideCubes())
        {
            incompatibleCubeViews.Add(cubeData);
        }
    }
}
