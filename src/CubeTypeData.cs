/*
 * One entry of the cube catalog: the type's name and sprite, whether it is on offer, the prefab
 * its cubes are made from, and the data its cubes share (PersistentCubeData).
 */
using UnityEngine;

public class CubeTypeData
{
    public string name;
    public string spriteName;
    public bool active = true;
    public GameObject prefab;
    public PersistentCubeData cubeData;
}
