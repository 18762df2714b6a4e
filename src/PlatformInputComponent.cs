/*
 * Contracts for platform input: a mouse-wheel handler, a plugin that registers input components
 * and runs on Execute, a view of machine control axes and buttons, and a Rewired binding setup
 * that loads, saves, resets and maps key bindings.
 */
using Rewired;

#region Interfaces
public interface IHandleMouseWheel : IInputComponent, Svelto.ES.Legacy.IComponent
{
    void HandleWheel(float wheel);
}

public interface IInputPlugin : Svelto.ES.Legacy.IComponent
{
    void Execute();
    void RegisterComponent(IInputComponent component);
    void UnregisterComponent(IInputComponent component);
}

public interface IMachineControl
{
    float horizontalAxis { get; }
    float forwardAxis { get; }
    bool moveUpwards { get; }
    bool moveDown { get; }
    float mouseX { get; }
    float mouseY { get; }
    float fire1 { get; }
    float fire2 { get; }
    /// <summary>
    /// pulseAR is the only writable member; every other control value can only be read.
    /// </summary>
    bool pulseAR { get; set; }
    bool toggleLight { get; }
}

internal interface IRewiredInputSetup
{
    void Initialize();
    void ResetBindings();
    void LoadKeyMaps();
    void SaveKeyMaps();
    void MapAction(int actionId, ControllerType controllerType, ControllerMap controllerMap, ActionElementMap actionElementMap);
}
#endregion
