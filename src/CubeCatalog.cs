/*
 * The cube catalog: every cube type of CubeTypeList by its id, ready as soon as it is built.
 * A cube object is matched to its type by the name of the prefab it was copied from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class CubeCatalog : ICubeCatalog
{
    readonly Dictionary<CubeTypeID, CubeTypeData> types = new Dictionary<CubeTypeID, CubeTypeData>();
    readonly List<CubeTypeID> keys = new List<CubeTypeID>();

    public CubeCatalog()
    {
        CubeTypeData[] list = CubeTypeList.Load();
        for (int i = 0; i < list.Length; i++)
        {
            types[list[i].cubeData.cubeType] = list[i];
            keys.Add(list[i].cubeData.cubeType);
        }
    }

    public List<CubeTypeID> cubeKeys
    {
        get { return keys; }
    }

    public CubeTypeData CubeTypeDataOf(CubeTypeID type)
    {
        CubeTypeData data;
        types.TryGetValue(type, out data);
        return data;
    }

    public CubeTypeID GetCubeType(GameObject cube)
    {
        foreach (KeyValuePair<CubeTypeID, CubeTypeData> entry in types)
        {
            if (cube.name.StartsWith(entry.Value.prefab.name))
            {
                return entry.Key;
            }
        }
        return new CubeTypeID(0);
    }

    public bool IsCubeValid(CubeTypeID type)
    {
        return types.ContainsKey(type);
    }

    public bool IsCubeAlwaysUnlocked(CubeTypeID type)
    {
        return false;
    }

    public CubeTypeID GetUnlockingCube(CubeTypeID type)
    {
        return new CubeTypeID(0);
    }

    public void RunWhenCubeCatalogReady(Action onReady)
    {
        onReady();
    }
}
