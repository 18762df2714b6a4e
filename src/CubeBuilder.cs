/*
 * Makes a scene copy of a cube's battle version (its CubeInstance's simulationCube).
 */
using UnityEngine;

internal static class CubeBuilder
{
    public static GameObject Build(GameObject simulationCube)
    {
        return Object.Instantiate(simulationCube);
    }
}
