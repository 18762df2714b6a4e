/*
 * One occupied cell of a cube grid: the cube's object, its data and the cell of the cube itself.
 * A cube that fills several cells has one root entry at its own cell and one extra entry for each
 * further cell it covers; all of them point at the same object and data.
 */
using UnityEngine;

internal sealed class Cube
{
    readonly GameObject gameObject;
    readonly CubeData data;
    readonly Byte3 gridPosition;
    readonly bool isRoot;

    public Cube(GameObject gameObject, CubeData data, Byte3 gridPosition, bool isRoot)
    {
        this.gameObject = gameObject;
        this.data = data;
        this.gridPosition = gridPosition;
        this.isRoot = isRoot;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public GameObject View()
    {
        return gameObject;
    }

    public CubeData GetData()
    {
        return data;
    }

    public CubeData GetCubeData()
    {
        return data;
    }

    public CubeData Data()
    {
        return data;
    }

    public Byte3 GetGridPosition()
    {
        return gridPosition;
    }

    public Byte3 GridPosition()
    {
        return gridPosition;
    }

    public bool IsRoot()
    {
        return isRoot;
    }
}
