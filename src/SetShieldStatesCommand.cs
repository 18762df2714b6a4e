/*
 * Sets the state of the team shields as the game server sends them.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class SetShieldStatesCommand : ICommand, IInjectableCommand
{
    BoolPairData _data;

    [Inject]
    internal BoolArrayObserver Shields { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as BoolPairData;
        return this;
    }

    public void Execute()
    {
        Shields.SetStates(_data.Flags);
    }
}
