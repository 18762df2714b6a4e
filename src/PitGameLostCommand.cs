/*
 * The Pit ended with another player on top: keeps the result, stops the battle and shows the
 * results.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class PitGameLostCommand : ICommand, IInjectableCommand
{
    EnemySpottedEvent _data;

    [Inject]
    internal GameStateHolder GameState { private get; set; }

    [Inject]
    internal DeferredRunner Session { private get; set; }

    [Inject]
    internal TankPhysicsProbe CombatState { private get; set; }

    [Inject]
    internal GuiScreenController Screens { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as EnemySpottedEvent;
        return this;
    }

    public void Execute()
    {
        GameState.SetResult(Simulation.GameStateResult.Lost);
        Session.Raise();
        CombatState.Disable();
        Screens.ShowScreen(GuiScreens.BattleStatsScreen, GuiInputType.Show);
    }
}
