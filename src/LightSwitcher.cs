/*
 * Picks between a light and a projector depending on the quality level.
 */
using UnityEngine;

public sealed class LightSwitcher : MonoBehaviour
{
    void Start()
    {
        // At quality levels 0 to 2, the projector ignores a collision layer mask and the light is
        // destroyed; at higher levels the projector is destroyed and the light is kept.
        if (QualitySettings.GetQualityLevel() <= 2)
        {
            Projector projector = gameObject.GetComponentInChildren<Projector>();
            projector.ignoreLayers = Layers.CollisionMask10;

            Light light = gameObject.GetComponentInChildren<Light>();
            Object.Destroy(light);
        }
        else
        {
            Object.Destroy(gameObject.GetComponentInChildren<Projector>());
        }
    }
}
