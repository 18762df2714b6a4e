/*
 * The physics component the mothership's root hands its engines root; no engine of the
 * mothership takes it.
 */
internal sealed class PhysicsComponent : Svelto.ES.Legacy.IComponent
{
}
