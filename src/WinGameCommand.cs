/*
 * The enemy base was destroyed: keeps the win, stops the battle and, after the supernova over the
 * enemy base, shows the result.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class WinGameCommand : ICommand, IInjectableCommand
{
    EnemySpottedEvent _data;

    [Inject]
    internal GameStateHolder GameState { private get; set; }

    [Inject]
    internal TankPhysicsProbe CombatState { private get; set; }

    [Inject]
    internal SupernovaSpawner Dialogs { private get; set; }

    [Inject]
    internal ICommandFactory CommandBuilder { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as EnemySpottedEvent;
        return this;
    }

    public void Execute()
    {
        GameState.SetResult(Simulation.GameStateResult.Won);
        CombatState.Disable();
        Dialogs.SpawnSupernova(_data.missionInfo, OnFinishedAnimation);
    }

    void OnFinishedAnimation()
    {
        CommandBuilder.Build<ShowResultCommand>().Execute();
    }
}
