/*
 * Svelto component that shows a ping message text for a ping type.
 */
using Svelto.ES.Legacy;

namespace Simulation
{
    public interface IPingMessageDisplayerComponent : IComponent
    {
        void ShowPingMessage(string displayMessage, PingType pingType);
    }
}
