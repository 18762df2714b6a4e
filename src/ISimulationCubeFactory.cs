/*
 * Cube factory that builds cube GameObjects by type, optionally with a position, rotation and
 * target type.
 */
using UnityEngine;

public interface ISimulationCubeFactory : ICubeFactory
{
    GameObject BuildCube(CubeTypeID typeID, Vector3 pos, Quaternion rot, TargetType targetType);

    GameObject BuildCube(CubeTypeID typeID);
}
