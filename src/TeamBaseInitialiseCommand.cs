/*
 * A team base starts the battle with the capture progress the game server gives.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class TeamBaseInitialiseCommand : ICommand, IInjectableCommand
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
