internal sealed class CubeFactory : CubeFactoryBase, ICubeFactory, ISimulationCubeFactory
{
    public UnityEngine.GameObject BuildCube(CubeTypeID cubeType, UnityEngine.Vector3 position, UnityEngine.Quaternion rotation, TargetType targetType)
    {
        return upp(cubeType, false, position, rotation, targetType);
    }

    public UnityEngine.GameObject BuildCube(CubeTypeID cubeType)
    {
        return upp(cubeType, false, false, default(Byte3));
    }
}
