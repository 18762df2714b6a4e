/*
 * The local player's team won: keeps the result, stops the battle, plays the victory and then
 * shows the battle stats.
 */
using Fabric;
using Svelto.Command;
using Svelto.Factories;
using Svelto.IoC;

internal sealed class ShowResultCommand : ICommand, IInjectableCommand
{
    EnemySpottedEvent _data;

    [Inject]
    internal GameStateHolder GameState { private get; set; }

    [Inject]
    internal DeferredRunner Session { private get; set; }

    [Inject]
    internal TankPhysicsProbe CombatState { private get; set; }

    [Inject]
    internal IGameObjectFactory GameObjects { private get; set; }

    [Inject]
    internal GuiScreenController ScreenManager { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as EnemySpottedEvent;
        return this;
    }

    public void Execute()
    {
        GameState.SetResult(Simulation.GameStateResult.Won);
        Session.Raise();
        CombatState.Disable();
        UnityEngine.Animation animation = GameObjects.Build(StringResolver.ResolveString(85245940)).GetComponent<UnityEngine.Animation>();
        EventManager.Instance.PostEvent(StringResolver.ResolveString(85288545), EventAction.PlaySound);
        TaskRunner.Instance.Run(RunTransitionOut(animation), true);
    }

    System.Collections.IEnumerator RunTransitionOut(UnityEngine.Animation animation)
    {
        while (animation.isPlaying)
        {
            yield return null;
        }

        ScreenManager.ShowScreen(GuiScreens.BattleStatsScreen, GuiInputType.Show);
    }
}
