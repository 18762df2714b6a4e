/*
 * Ends a battle as a win. It sets the game result, raises the deferred runner, disables the
 * physics probe and, if the player's target is still alive, builds and runs the win-screen
 * command. It then spawns an animation object, posts a sound event and starts a coroutine that
 * opens the battle stats screen once the animation stops. Every collaborator comes from an
 * injected property with a private getter, so Execute needs injection to be done first.
 */
using System.Collections;
using Fabric;
using Simulation;
using Svelto.Command;
using Svelto.Factories;
using Svelto.IoC;

internal sealed class BattleEndCommand : ICommand
{
	private ICommandFactory factory;

	private TargetAssignments registry;

	private ITargetRegistry targets;

	private IGameObjectFactory gameObjects;

	private TankPhysicsProbe simulation;

	private GameStateHolder game;

	private GuiScreenController guiInput;

	private DeferredRunner match;

	[Inject]
	public ICommandFactory Factory
	{
		private get
		{
			return factory;
		}
		set
		{
			factory = value;
		}
	}

	[Inject]
	public TargetAssignments Registry
	{
		private get
		{
			return registry;
		}
		set
		{
			registry = value;
		}
	}

	[Inject]
	public ITargetRegistry Targets
	{
		private get
		{
			return targets;
		}
		set
		{
			targets = value;
		}
	}

	[Inject]
	public IGameObjectFactory GameObjects
	{
		private get
		{
			return gameObjects;
		}
		set
		{
			gameObjects = value;
		}
	}

	[Inject]
	internal TankPhysicsProbe Simulation
	{
		private get
		{
			return simulation;
		}
		set
		{
			simulation = value;
		}
	}

	[Inject]
	public GameStateHolder Game
	{
		private get
		{
			return game;
		}
		set
		{
			game = value;
		}
	}

	[Inject]
	public GuiScreenController GuiInput
	{
		private get
		{
			return guiInput;
		}
		set
		{
			guiInput = value;
		}
	}

	[Inject]
	public DeferredRunner Match
	{
		private get
		{
			return match;
		}
		set
		{
			match = value;
		}
	}

	public void Execute()
	{
		Game.SetResult(GameStateResult.Won);
		Match.Raise();
		Simulation.Disable();
		// A dead player target only skips the win screen; the victory animation and the stats
		// screen still follow.
		if (!Targets.IsTargetDead(TargetType.Player, Registry.GetPlayerSlot()))
		{
			ShowWinScreenCommand showWinScreenCommand = Factory.Build<ShowWinScreenCommand>();
			showWinScreenCommand.Execute();
		}
		PlayVictoryAnimation();
	}

	private void PlayVictoryAnimation()
	{
		var gameObject = GameObjects.Build(StringResolver.ResolveString(85245940));
		EventManager.Instance.PostEvent(StringResolver.ResolveString(85288545), EventAction.PlaySound);
		TaskRunner.Instance.Run(WaitForAnimation(gameObject.animation), true);
	}

	private IEnumerator WaitForAnimation(UnityEngine.Animation animation)
	{
		// Yields null once per frame, so the stats screen opens in the first frame that finds
		// isPlaying false.
		while (animation.isPlaying)
		{
			yield return null;
		}
		GuiInput.HandleGuiInput(GuiScreens.BattleStatsScreen, GuiInputType.Show);
	}
}
