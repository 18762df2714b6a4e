/*
 * The game server's battle clock: sets the match clock to it and runs it.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class CurrentGameTimeCommand : ICommand, IInjectableCommand
{
    GameTimeData _data;

    [Inject]
    internal DecayTimer GameClock { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as GameTimeData;
        return this;
    }

    public void Execute()
    {
        GameClock.SetGameTime(_data.floatValue);
        GameClock.Start();
    }
}
