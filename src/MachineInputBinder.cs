/*
 * Finds a machine's input wrapper and Rigidbody once, at construction. The base rotor tick runs
 * only when a body exists and there is at least one upper or lower rotor.
 */
using UnityEngine;

#pragma warning disable

#pragma warning restore
internal sealed class MachineInputBinder : RotorTickable
{
    public MachineInputBinder(GameObject machine) : base(machine)
    {
        // The remote-client wrapper is preferred, and the AI wrapper is looked up only when none
        // is found. GetComponentInChildren also checks the machine object itself.
        machineControl = machine.GetComponentInChildren<MachineInputWrapperRemoteClient>();
        if (machineControl == null)
            machineControl = machine.GetComponentInChildren<AIInputWrapper>();
        body = machine.GetComponentInChildren<Rigidbody>();
    }

    public override void Tick(float dt)
    {
        if (body == null)
            return;

        if ((upperRotors.Count == 0) && (lowerRotors.Count == 0))
            return;

        base.Tick(dt);
    }
}
