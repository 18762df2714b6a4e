/*
 * Svelto component that marks a ping type as selected or not.
 */
using Svelto.ES.Legacy;

namespace Simulation
{
    public interface IPingTypeComponent : IComponent
    {
        void SelectPingType(bool isActive, PingType pingType);
    }
}
