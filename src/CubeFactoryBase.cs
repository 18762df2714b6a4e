/*
 * The shared part of the cube factories: makes a cube object as a copy of its type's prefab from
 * the cube catalog and, in the forms that take them, puts it at a position and rotation. A factory
 * may make the object in its own way by overriding CreateCubeObject. The forms differ in name only
 * (the editor calls them holograms).
 */
using Svelto.IoC;
using UnityEngine;

internal abstract class CubeFactoryBase
{
    [Inject]
    internal ICubeCatalog CubeTypeCatalog { get; set; }

    protected virtual GameObject CreateCubeObject(CubeTypeID cubeTypeID, bool forMenu, bool buildForSimulation, Byte3 standardByte3Position)
    {
        return Object.Instantiate(CubeTypeCatalog.CubeTypeDataOf(cubeTypeID).prefab);
    }

    protected GameObject BuildCubeInternal(CubeTypeID cubeTypeID, bool forMenu, bool buildForSimulation, Byte3 standardByte3Position)
    {
        return CreateCubeObject(cubeTypeID, forMenu, buildForSimulation, standardByte3Position);
    }

    protected GameObject BuildCubeInternal(CubeTypeID cubeTypeID, bool forMenu, Vector3 position, Quaternion rotation, TargetType targetType)
    {
        GameObject cube = CreateCubeObject(cubeTypeID, forMenu, false, default(Byte3));
        cube.transform.position = position;
        cube.transform.rotation = rotation;
        return cube;
    }

    protected GameObject BuildHologramCube(CubeTypeID cubeTypeID, bool forMenu, bool buildForSimulation, Byte3 standardByte3Position)
    {
        return BuildCubeInternal(cubeTypeID, forMenu, buildForSimulation, standardByte3Position);
    }

    protected GameObject BuildHologramCube(CubeTypeID cubeTypeID, bool forMenu, Vector3 position, Quaternion rotation, TargetType targetType)
    {
        return BuildCubeInternal(cubeTypeID, forMenu, position, rotation, targetType);
    }
}
