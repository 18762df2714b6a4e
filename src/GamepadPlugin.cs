/*
 * The input plugin of gamepads: it keeps the input components it is given; no gamepad is read
 * (the engine's input devices are not present).
 */
using System.Collections.Generic;

internal sealed class GamepadPlugin : IInputPlugin
{
    readonly List<IInputComponent> _components = new List<IInputComponent>();

    public void Execute()
    {
    }

    public void RegisterComponent(IInputComponent component)
    {
        _components.Add(component);
    }

    public void UnregisterComponent(IInputComponent component)
    {
        _components.Remove(component);
    }
}
