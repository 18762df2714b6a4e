/*
 * The ping type the player chose on the ping selector, or UNKNOWN when none is chosen.
 */
using Svelto.ES.Legacy;

internal interface IPingSelectorComponent : IComponent
{
    Simulation.PingType GetSelectedPingType();
}
