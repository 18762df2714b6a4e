/*
 * Holds the one scene object that the cubes built for other players' machines are put under,
 * made on first use.
 */
using UnityEngine;

internal sealed class CubeRootProvider
{
    static CubeRootProvider instance;

    Transform cubeRoot;

    public static CubeRootProvider GetInstance()
    {
        if (instance == null)
        {
            instance = new CubeRootProvider();
        }
        return instance;
    }

    public Transform GetCubeRoot()
    {
        if (cubeRoot == null)
        {
            cubeRoot = new GameObject().transform;
        }
        return cubeRoot;
    }
}
