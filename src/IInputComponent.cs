/*
 * A component that takes the player's input: the input engine hands it to its input plugins.
 */
public interface IInputComponent : Svelto.ES.Legacy.IComponent
{
}
