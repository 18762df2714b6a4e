/*
 * The capture progress of a team base.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class TeamBaseStateCommand : ICommand, IInjectableCommand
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
        TeamBases.RaiseProgress(_data.machineId, _data.tilt);
    }
}
