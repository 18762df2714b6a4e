/*
 * The last section of a team base was captured.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class TeamBaseFinalSectionCompleteCommand : ICommand, IInjectableCommand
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
        TeamBases.RaiseDeactivate(_data.machineId);
    }
}
