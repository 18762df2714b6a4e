using UnityEngine;

/// <summary>   Instantiates the correct cube. </summary>
internal sealed class HologramCubeFactory : CubeFactoryBase, ICubeFactory, IEditorCubeFactory
{   
/// <summary> Builds the static cube    </summary>
/// <param name="vfxTypeId">            Identifier for the vfx type. </param>
/// <param name="worldPosition">      Position location on the map. </param>
/// <param name="worldRotation">      Direction where is the look of the cube.</param>
/// <param name="targetType">           Owner base. </param>
    public GameObject BuildStaticCube(CubeTypeID vfxTypeId, Vector3 worldPosition, Quaternion worldRotation, TargetType targetType)
    {
        var hologram = BuildHologramCube(vfxTypeId, true, worldPosition, worldRotation, targetType);

        return hologram;
    }   

/// <summary> Builds the edition cube </summary>
/// <param name="vfxTypeId">    Identifier for the vfx type. </param>
    public GameObject BuildCube(CubeTypeID vfxTypeId)
    {
        var hologram = base.BuildHologramCube(vfxTypeId, true, false, default(Byte3));

        return hologram;
    }   

/// <summary>   Builds the dummy cube and deletes its particles </summary>
/// <param name="vfxTypeId">            Identifier for the vfx type. </param>
/// <param name="alwaysHide">           If alwaysHide is active. </param>
/// <returns>   Hologram Cube without particles. </returns>
    public GameObject BuildDummyCube(CubeTypeID vfxTypeId, bool alwaysHide)
    {   
        var hologram = base.BuildHologramCube(vfxTypeId, true, true, default(Byte3));
        
        deleteSpawnedParticles(hologram, alwaysHide); 

        return hologram;
    }

/// <summary>   Deletes the particles of the dummy cube </summary>
/// <param name="hologram">     Instance of the dummy cube. </param>
/// <param name="alwaysHide">   If alwaysHide is active. </param>
    void deleteSpawnedParticles(GameObject hologram, bool alwaysHide)
    {
        var cubeAssets = hologram.GetComponentsInChildren<DestroyOnDummyCube>();

        for  (int i = 0; i < cubeAssets.Length; i++)
        {
            if (alwaysHide && !cubeAssets[i].alwaysHide)
                continue;

            GameObject.Destroy(cubeAssets[i].gameObject);
        }
    }   
}
