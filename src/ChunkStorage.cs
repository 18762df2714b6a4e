/*
 * The cube grid of one robot as the rest of the code sees it (CubeGrid is the grid itself): which
 * cube fills a cell, the cube objects, the grid's size, adding, moving and removing cubes, the
 * listeners told of each cube added or removed, and the robot as a saved model. Several callers
 * know the same operation under another name; those names lead to the same member.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal abstract class ChunkStorage
{
    public abstract void AddCubeAddedListener(Action<Byte3, Cube> listener);

    public abstract void RemoveCubeAddedListener(Action<Byte3, Cube> listener);

    public abstract void AddCubeRemovedListener(Action<Byte3, Cube> listener);

    public abstract void RemoveCubeRemovedListener(Action<Byte3, Cube> listener);

    public abstract void SetSize(byte sizeX, byte sizeY, byte sizeZ);

    public abstract Byte3 GetSize();

    public abstract void SetCube(Byte3 coords, CubeData cube, GameObject cubeGO);

    public abstract void AddCubeWithoutEvents(Byte3 coords, CubeData cube, GameObject cubeGO);

    public abstract void RemoveCubeWithoutEvents(Byte3 coords);

    public abstract Cube GetCube(Byte3 cubeCoords);

    public abstract Cube GetCube(Int3 cubeCoords);

    public abstract GameObject GetCubeObject(Byte3 cubeCoords);

    public abstract GameObject GetCubeObject(Int3 cubeCoords);

    public abstract bool HasCube(Int3 cubeCoords);

    public abstract bool IsInBounds(Int3 cubeCoords);

    public abstract Int3 GetGridCellFromHit(RaycastHit hit, int radius);

    public abstract HashSet<CubeData> GetAllCubes();

    public abstract void SetCubeData(CubeData cube);

    public abstract void Restore(CubeData cube);

    public abstract MachineModel ToMachineModel();

    public void RegisterCubeAddedListener(Action<Byte3, Cube> listener)
    {
        AddCubeAddedListener(listener);
    }

    public void RegisterCubeRemovedListener(Action<Byte3, Cube> listener)
    {
        AddCubeRemovedListener(listener);
    }

    public void updateGridSize(byte sizeX, byte sizeY, byte sizeZ)
    {
        SetSize(sizeX, sizeY, sizeZ);
    }

    public Byte3 GetDimensions()
    {
        return GetSize();
    }

    public Byte3 GridSize()
    {
        return GetSize();
    }

    public GameObject GetVoxelObj(Int3 cubeCoords)
    {
        return GetCubeObject(cubeCoords);
    }

    public GameObject GetVoxelObj(Byte3 cubeCoords)
    {
        return GetCubeObject(cubeCoords);
    }

    public GameObject GetObjectAt(Byte3 cubeCoords)
    {
        return GetCubeObject(cubeCoords);
    }

    public GameObject GetCubeObjectAt(Byte3 cubeCoords)
    {
        return GetCubeObject(cubeCoords);
    }

    public bool IsBlocked(Int3 cubeCoords)
    {
        return HasCube(cubeCoords);
    }

    public bool IsCellFree(Int3 cubeCoords)
    {
        return IsInBounds(cubeCoords) && !HasCube(cubeCoords);
    }

    public Int3 PositionOfHitCube(RaycastHit hit, int radius)
    {
        return GetGridCellFromHit(hit, radius);
    }

    public void PlaceObjectAt(Byte3 coords, CubeData cube, GameObject cubeGO)
    {
        AddCubeWithoutEvents(coords, cube, cubeGO);
    }

    public void RemoveObjectAt(Byte3 coords)
    {
        RemoveCubeWithoutEvents(coords);
    }

    public HashSet<CubeData> GetCubes()
    {
        return GetAllCubes();
    }
}
