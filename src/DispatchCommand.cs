/*
 * The game server confirmed the clock cycles awarded to a player.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class DispatchCommand : ICommand, IInjectableCommand
{
    CommandData _data;

    [Inject]
    internal OverclockService Overclock { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as CommandData;
        return this;
    }

    public void Execute()
    {
        Overclock.wag(_data.playerId, _data.cycles, true);
    }
}
