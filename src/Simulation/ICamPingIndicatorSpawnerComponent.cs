/*
 * Svelto component that spawns a camera ping indicator for a map ping of a given type.
 */
using Svelto.ES.Legacy;

namespace Simulation
{
    public interface ICamPingIndicatorSpawnerComponent : IComponent
    {
        void SpawnCamPingIndicator(MapPingBehaviour targetPing, PingType mapPingType);
    }
}
