/*
 * A component that hears the mouse: the mouse input plugin hands it each button event.
 */
public interface IHandleMouse : IInputComponent, Svelto.ES.Legacy.IComponent
{
    void OnMouseDetection(InputMouseData data);
}
