/*
 * One section of a team base was captured.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class TeamBaseSectionCompleteCommand : ICommand, IInjectableCommand
{
    MachineRotationMessage _data;

    [Inject]
    internal TeamBaseEvents TeamBases { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as MachineRotationMessage;
        return this;
    }

    public void Execute()
    {
        TeamBases.RaisePause(_data.machineId);
    }
}
