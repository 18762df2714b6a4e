/*
 * Svelto component that spawns a camera ping indicator for a map ping of a given type.
 */
using Svelto.ES.Legacy;

namespace Simulation
{
    internal interface ICamPingIndicatorSpawnerComponent : IComponent
    {
        void SpawnCamPingIndicator(MapPingComponent targetPing, PingType mapPingType);
    }
}
