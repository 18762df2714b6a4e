/*
 * The fog colour a scene asks for; SetFogFromSceneFog hands it to the camera's global fog.
 */
using UnityEngine;

public sealed class SceneFog : MonoBehaviour
{
    public Color globalFogColor;
}
