using Mothership;
using Simulation;
using Simulation.Units;
using Simulation.Vehicles;

internal sealed class MachineModelHolder
{
    public MachineModel Model;

    public MachineModelHolder(MachineModel model)
    {
        Model = model;
    }
}
