using UnityEngine;

public sealed class CubeFusionTower : MonoBehaviour
{
    public Material[] friendlyMaterials;
    public Material[] enemyMaterials;

    void Start()
    {
        // Needed to initialise the material arrays for each instance
        InitialiseMaterials();
    }

    private void InitialiseMaterials()
    {
        for(int i = 0; i < friendlyMaterials.Length; ++i)
        {
            friendlyMaterials[i] = new Material(friendlyMaterials[i]);
            enemyMaterials[i] = new Material(enemyMaterials[i]);
        }
    }

    // Change the colors of the textures based on the team.
    public void SwitchColours(bool isFriendly)
    {
        MeshRenderer meshRenderer = GetComponentInChildren<MeshRenderer>();

        if (isFriendly)
        {
            meshRenderer.materials = friendlyMaterials;
        }
        else
        {
            meshRenderer.materials = enemyMaterials;
        }
    }
}
