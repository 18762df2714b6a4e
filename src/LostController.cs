/*
 * Two commands handle a lost battle. LostGameCommand records the loss, disables combat and plays a
 * mission animation; when that ends, it builds and runs ShowBattleStatsCommand. That command
 * records the loss again, raises the deferred runner, disables combat, and spawns an animated
 * object with a sound. Once the animation stops, it shows the battle stats screen.
 */
using Fabric;
using Simulation;
using Svelto.Factories;
using Svelto.IoC;
using UnityEngine;

internal sealed class LostGameCommand : Svelto.Command.ICommand, Svelto.Command.IInjectableCommand
{
    public LostGameCommand()
	{}

    /// <summary>
    /// Inject must run before Execute with an EnemySpottedEvent. Any other value leaves
    /// _spottedEvent null, and Execute then cannot read missionInfo.
    /// </summary>
    public Svelto.Command.ICommand Inject(object value)
    {
        _spottedEvent = value as EnemySpottedEvent;
        return this;
    }

    public void Execute()
    {
        GameState.SetResult(GameStateResult.Lost);
        CombatState.Disable();

        // OnFinishedAnimation is handed to the spawner as the callback that continues the flow
        // after the animation.
        Dialogs.SpawnSupernova(_spottedEvent.missionInfo, OnFinishedAnimation);
    }

    void OnFinishedAnimation()
    {
        // The stats command is built through the injected factory only when the animation ends,
        // not when this command runs.
        var postBattleCommand = CommandBuilder.Build<ShowBattleStatsCommand>();

        postBattleCommand.Execute();
    }

    [Inject] public ICommandFactory CommandBuilder { private get; set; }

    [Inject] public SupernovaSpawner Dialogs { private get; set; }

    [Inject] internal TankPhysicsProbe CombatState { private get; set; }

    [Inject] public GameStateHolder GameState { private get; set; }

    private EnemySpottedEvent _spottedEvent;
	
}

internal sealed class ShowBattleStatsCommand : Svelto.Command.ICommand
{
    [Inject] public ICommandFactory CommandBuilder { private get; set; }

    [Inject] public IGameObjectFactory GameObjects { private get; set; }

    [Inject] internal TankPhysicsProbe CombatState { private get; set; }

    [Inject] public GameStateHolder GameState { private get; set; }

    [Inject] public GuiScreenController ScreenManager { private get; set; }

    [Inject] public DeferredRunner Session { private get; set; }

    public void Execute()
    {
        GameState.SetResult(GameStateResult.Lost);
        Session.Raise();
        CombatState.Disable();

        // The spawned object must carry an Animation component, because its playing state gates
        // the screen change.
        Animation animation = GameObjects.Build(StringResolver.ResolveString(85245895)).GetComponent<Animation>();
        EventManager.Instance.PostEvent(StringResolver.ResolveString(85288520), EventAction.PlaySound);

        TaskRunner.Instance.Run(RunTransitionOut(animation), true);
    }

    System.Collections.IEnumerator RunTransitionOut(Animation animation)
    {
        // The loop yields one frame per pass until the animation stops, so the stats screen shows
        // only after the transition out ends.
        while (animation.isPlaying)
        {
            yield return null;
        }

        ScreenManager.ShowScreen(GuiScreens.BattleStatsScreen, GuiInputType.Show);
    }
}
