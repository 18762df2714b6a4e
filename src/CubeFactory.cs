/// <summary>
/// Builds cube GameObjects by type id. Both BuildCube overloads hand off to the base's
/// BuildCubeInternal with the menu flag false. The CreateCubeObject override looks up the type's
/// prefab, builds a scene object from the prefab CubeInstance's simulationCube, and adds a new
/// CubeInstance initialised from the prefab's one.
/// </summary>
internal sealed class CubeFactory : CubeFactoryBase, ICubeFactory, ISimulationCubeFactory
{
    public UnityEngine.GameObject BuildCube(CubeTypeID cubeType, UnityEngine.Vector3 position, UnityEngine.Quaternion rotation, TargetType targetType)
    {
        return BuildCubeInternal(cubeType, false, position, rotation, targetType);
    }

    public UnityEngine.GameObject BuildCube(CubeTypeID cubeType)
    {
        // This overload passes false for both flags and a default Byte3 position.
        return BuildCubeInternal(cubeType, false, false, default(Byte3));
    }

    protected override UnityEngine.GameObject CreateCubeObject(CubeTypeID cubeTypeID, bool forMenu, bool buildForSimulation, Byte3 standardByte3Position)
    {
        CubeInstance instance = CubeTypeCatalog.CubeTypeDataOf(cubeTypeID).prefab.GetComponent<CubeInstance>();
        UnityEngine.GameObject sceneCube = CubeBuilder.Build(instance.simulationCube);
        sceneCube.AddComponent<CubeInstance>().Init(instance);
        return sceneCube;
    }
}
