/*
 * A component of the multiplayer battle that clears network messaging faults; nothing raises one
 * yet.
 */
using Svelto.ES.Legacy;

internal sealed class NetworkMessagingFaultClearController : IComponent
{
}
