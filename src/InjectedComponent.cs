/*
 * A component the mothership's root fills with its dependencies and hands its engines root; no
 * engine of the mothership takes it.
 */
internal sealed class InjectedComponent : Svelto.ES.Legacy.IComponent
{
}
