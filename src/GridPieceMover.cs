/*
 * Moves a set of grid cubes by an integer offset in the chunk storage. Each cube's game object is
 * shifted by the matching world distance, and listeners then receive the offset. MoveObjects
 * removes from the pool any cube whose target cell is held by something outside the set and moves
 * the rest. ForceMoveObjects moves every cube without checks. CanMoveObjects is a separate test
 * that callers can run first. The shared lists are reused on each call.
 */
using System;
using System.Collections.Generic;
using Svelto.DataStructures;
using Svelto.IoC;
using UnityEngine;

internal sealed class GridPieceMover : ComponentBase2
{
    private FasterList<CubeData> _objectsToMove = new FasterList<CubeData>();
    private FasterList<GameObject> _movedGameObjects = new FasterList<GameObject>();
    private Action<Int3> _onMoved = (Int3 offset) => { };

    public void AddMovedListener(Action<Int3> listener)
    {
        _onMoved += listener;
    }

    public void RemoveMovedListener(Action<Int3> listener)
    {
        _onMoved -= listener;
    }

    [Inject]
    public ChunkStorage GridMap { private get; set; }

    [Inject]
    public CubeCollection GridObjectPool { private get; set; }

    [Inject]
    public ObjectRules ObjectRules { private get; set; }

    public void OnDependenciesInjected()
    {
    }

    public void MoveObjects(HashSet<CubeData> objects, Int3 offset)
    {
        MoveValidObjects(objects, offset);
    }

    public void ForceMoveObjects(HashSet<CubeData> objects, Int3 offset)
    {
        MoveAllObjects(objects, offset);
    }

    private void MoveValidObjects(HashSet<CubeData> objects, Int3 offset)
    {
        _objectsToMove.Clear();
        List<CubeData> blockedObjects = new List<CubeData>();
        
        foreach (CubeData cube in objects)
        {
            Int3 target = (Int3)cube.gridPosition + offset;
            if (IsBlocked(target, objects))
                blockedObjects.Add(cube);
            else
                _objectsToMove.Add(cube);
        }
        
        // Blocked cubes are taken out of the pool, not left where they were.
        foreach (CubeData cube in blockedObjects)
            GridObjectPool.RemoveCube(cube);
        
        ApplyMove(offset);
    }

    private void MoveAllObjects(HashSet<CubeData> objects, Int3 offset)
    {
        // Swaps in a new list built from the whole set, with no blocking check.
        _objectsToMove = new FasterList<CubeData>(objects);
        ApplyMove(offset);
    }

    private void ApplyMove(Int3 offset)
    {
        _movedGameObjects.Clear();
        Vector3 worldOffset = VoxelMath.ToWorldScale(offset, TargetType.Player);
        
        // The first pass lifts every object out of the map before any is placed. Example: cubes at
        // x=0 and x=1 moving +1 both leave their cells, so placing the first cube at x=1 is not
        // undone when the second cube's old cell is cleared.
        for (int i = 0; i < _objectsToMove.Count; i++)
        {
            CubeData cube = _objectsToMove[i];
            GameObject cubeObject = GridMap.GetObjectAt(cube.gridPosition);
            GridMap.RemoveObjectAt(cube.gridPosition);
            _movedGameObjects.Add(cubeObject);
        }
        
        // _movedGameObjects is index-aligned with _objectsToMove from the first pass.
        for (int i = 0; i < _objectsToMove.Count; i++)
        {
            CubeData cube = _objectsToMove[i];
            GameObject cubeObject = _movedGameObjects[i];
            cube.gridPosition = cube.gridPosition + offset;
            cubeObject.transform.position += worldOffset;
            GridMap.PlaceObjectAt(cube.gridPosition, cube, cubeObject);
        }
        
        _onMoved(offset);
    }

    public bool CanMoveObjects(HashSet<CubeData> objects, Int3 offset)
    {
        foreach (CubeData cube in objects)
        {
            Int3 position = (Int3)cube.gridPosition;
            Int3 target = position + offset;
            if (IsBlocked(target, objects))
                return false;
            
            IntBounds bounds = ObjectRules.GetBounds(cube);
            // Only the min and max corners of the cube's bounds are checked at the target. A
            // filled corner is accepted when the cell at the same extent from the cube's current
            // position is also filled.
            if (!GridMap.IsCellFree(target + bounds.Min) && !IsOccupiedBySelf(position, bounds.Min))
                return false;
            if (!GridMap.IsCellFree(target + bounds.Max) && !IsOccupiedBySelf(position, bounds.Max))
                return false;
        }
        return true;
    }

    private bool IsBlocked(Int3 target, HashSet<CubeData> moving)
    {
        Cube cube = GridMap.GetCube(target);
        // A filled cell counts as blocked unless the cube in it belongs to the moving set.
        return !GridMap.IsCellFree(target) && (cube == null || !moving.Contains(cube.GetData()));
    }

    private bool IsOccupiedBySelf(Int3 position, Int3 extent)
    {
        return !GridMap.IsCellFree(position + extent);
    }
}
