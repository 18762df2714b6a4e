/*
 * Builds networked cube GameObjects. CreateCubeObject looks up the cube type's prefab, builds a
 * scene copy from that prefab's simulation cube and initializes a new CubeInstance from the
 * prefab's own. It then destroys scripts named in the local-only list, along with every Collider
 * and ParticleSystem, and parents the copy under the shared cube root. The list is loaded once in
 * the constructor and read on each build.
 */
using UnityEngine;

sealed class NetworkCubeFactory : CubeFactoryBase, ICubeFactory, INetworkCubeFactory, ISimulationCubeFactory
{
    readonly LocalOnlyScriptTypes localOnlyData;

    public NetworkCubeFactory()
    {
        localOnlyData = (LocalOnlyScriptTypes)Resources.Load(StringResolver.ResolveString(85272374), typeof(LocalOnlyScriptTypes));
    }

    public GameObject BuildCube(CubeTypeID cubeTypeID, Vector3 position, Quaternion rotation, TargetType targetType)
    {
        return BuildCubeInternal(cubeTypeID, false, position, rotation, targetType);
    }

    public GameObject BuildCube(CubeTypeID cubeTypeID)
    {
        return base.BuildCubeInternal(cubeTypeID, false, false, default(Byte3));
    }

    protected sealed override GameObject CreateCubeObject(CubeTypeID cubeTypeID, bool forMenu, bool buildForSimulation, Byte3 standardByte3Position)
    {
        CubeTypeData cubeDesc = CubeTypeCatalog.CubeTypeDataOf(cubeTypeID);
        CubeInstance instance = cubeDesc.prefab.GetComponent<CubeInstance>();
        GameObject sceneCube = CubeBuilder.Build(instance.simulationCube);
        CubeInstance newInstance = sceneCube.AddComponent<CubeInstance>();
        newInstance.Init(instance);

        RemoveLocalOnlyScripts(sceneCube);
        RemoveComponentsFromCubeBase<Collider>(sceneCube);
        RemoveComponentsFromCubeBase<ParticleSystem>(sceneCube);

        sceneCube.transform.parent = CubeRootProvider.GetInstance().GetCubeRoot();
        
        return sceneCube;
    }

    void RemoveLocalOnlyScripts(GameObject cubeInstance)
    {
        foreach (string name in localOnlyData.localOnlyCubeScripts)
        {
            MonoBehaviour[] cubeInnterScripts = cubeInstance.GetComponentsInChildren<MonoBehaviour>();
            foreach (MonoBehaviour script in cubeInnterScripts)
            {
                // Scripts are matched by short type name without namespace. Destroy is deferred to
                // the end of the frame, so destroyed scripts still show up in later passes of this
                // loop.
                if (script.GetType().Name == name)
                    GameObject.Destroy(script);
            }
        }
    }

    void RemoveComponentsFromCubeBase<T>(GameObject cubeInstance) where T : Component
    {
        // This includes the root object, but by default it skips inactive children, so components
        // on inactive objects stay in place.
        T[] foundComponents = cubeInstance.GetComponentsInChildren<T>();
        for (int i = 0; i < foundComponents.Length; i++)
        {
            GameObject.Destroy(foundComponents[i]);
        }
    }
}
