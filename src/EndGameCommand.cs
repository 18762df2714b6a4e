/*
 * The game server ended the match: the match clock stops and the machines no longer take input.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class EndGameCommand : ICommand, IInjectableCommand
{
    EnemySpottedEvent _data;

    [Inject]
    internal DecayTimer GameClock { private get; set; }

    [Inject]
    internal TankPhysicsProbe CombatState { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as EnemySpottedEvent;
        return this;
    }

    public void Execute()
    {
        GameClock.Stop();
        CombatState.Disable();
    }
}
