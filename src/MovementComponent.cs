/*
 * The movement component the mothership's root hands its engines root; no engine of the
 * mothership takes it.
 */
internal sealed class MovementComponent : Svelto.ES.Legacy.IComponent
{
}
