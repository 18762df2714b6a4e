/*
 * Builds a team base from the model the game server sent, where the server places it.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class TeamBaseCommand : ICommand, IInjectableCommand
{
    MachineSnapshot _data;

    [Inject]
    internal MachineSpawner MachineFactory { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as MachineSnapshot;
        return this;
    }

    public void Execute()
    {
        WeaponTargetingData teamBase = new WeaponTargetingData();
        teamBase.machineModel = new MachineModel(_data.model);
        teamBase.lockedIndex = _data.teamId;
        CubeGraphWalker graph;
        MachineFactory.BuildTeamBaseTank(ref teamBase, _data.position, _data.rotation, out graph);
    }
}
