/*
 * A team base is low on health: warns the players of that team.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class TeamBaseLowHealthCommand : ICommand, IInjectableCommand
{
    EnemySpottedEvent _data;

    [Inject]
    internal TargetAssignments Teams { private get; set; }

    [Inject]
    internal ICommandFactory Factory { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as EnemySpottedEvent;
        return this;
    }

    public void Execute()
    {
        if (Teams.IsPlayerAt(_data.playerIndex))
        {
            Factory.Build<AudioEventCommand>().Inject(AudioFabricEvent.StringEvents[(int)AudioFabricGameEvents.TeamBaseUnderAttack]).Execute();
        }
    }
}
