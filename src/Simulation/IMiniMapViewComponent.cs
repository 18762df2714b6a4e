/*
 * The minimap as the ping engines see it: whether a ping may be placed now, its size on screen
 * (half the width of the square map, at the current zoom or not), where it sits from the screen's
 * corner and the indicator prefab of each ping type.
 */
using Svelto.ES.Legacy;
using UnityEngine;

namespace Simulation
{
    internal interface IMiniMapViewComponent : IComponent
    {
        bool GetIsPingContextActive();
        bool GetCanPing();
        float GetScaledHalfMapSize();
        float GetUnscaledHalfMapSize();
        Vector2 GetPixelOffset();
        string GetPingIndicatorNameOfType(PingType pingType);
    }
}
