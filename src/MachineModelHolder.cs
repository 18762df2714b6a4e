/*
 * Holds one MachineModel in a public field set by the constructor.
 */
using Mothership;
using Simulation;

internal sealed class MachineModelHolder
{
    public MachineModel Model;

    public MachineModelHolder(MachineModel model)
    {
        Model = model;
    }
}
