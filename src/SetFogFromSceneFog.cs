/*
 * At start, copies the scene's SceneFog colour into this object's GlobalFog, if both exist.
 */
using UnityEngine;

public sealed class SetFogFromSceneFog : MonoBehaviour
{
    void Start()
    {
        SceneFog fog = (SceneFog)FindObjectOfType(typeof(SceneFog));
        GlobalFog gfog = GetComponent<GlobalFog>();
        if (fog != null && gfog != null) {
            gfog.globalFogColor = fog.globalFogColor;
        }
    }
}
