/// <summary>
/// Handles a message pairing a player id, its first index, with a second value. Execute captures
/// the player's current rigidbody state and runs a RecycleCommand for the player. It then stores
/// the second value as the player's extra value, takes the player out of play and starts a despawn
/// with the captured state. Finally, unless IsLeftChildOf holds for the pair, it calls
/// RaiseOpBotSpawned.
/// </summary>
internal class RespawnPlayerCommand : Svelto.Command.ICommand, Svelto.Command.IInjectableCommand
{
	PairStateSerializer message;

	#region Properties
	[Svelto.IoC.Inject]
    public TargetIndexTable PlayerService { private get; set; }

    [Svelto.IoC.Inject]
    public ITargetRegistry ResourceService { private get; set; }

    [Svelto.IoC.Inject]
    public BodyLookup PhysicsService { private get; set; }

    [Svelto.IoC.Inject]
    public TargetAssignments GameplayService { private get; set; }

    [Svelto.IoC.Inject]
    internal PickupEngine ModuleService { private get; set; }

    [Svelto.IoC.Inject]
    public CoreEventBus RecoveryService { private get; set; }

    [Svelto.IoC.Inject]
    public ICommandFactory FactoryService { private get; set; }
    #endregion //properties

	#region public methods
	public Svelto.Command.ICommand Inject(object value)
	{
		// A value of any other type leaves message null, and Execute then throws a
		// NullReferenceException on its first line.
		message = value as PairStateSerializer;
		return this;
	}

	public void Execute()
	{
		int targetPlayerId = message.firstIndex;
		int targetSkillTypeId = message.secondIndex;
		
		int playerModelInstanceId = PlayerService.GetExtra(TargetType.Player, targetPlayerId);
		UnityEngine.Rigidbody playerModelRigidbody = PhysicsService.GetRigidbody(TargetType.Player, playerModelInstanceId);
		// Pose and velocities are read before the recycle command runs, so the despawn message
		// carries the state from the moment Execute started.
		UnityEngine.Vector3 playerModelRigidbodyCenterOfMass = playerModelRigidbody.worldCenterOfMass;
		UnityEngine.Quaternion playerModelRigidbodyRotation = playerModelRigidbody.rotation;
		UnityEngine.Vector3 playerModelRigidbodyVelocity = playerModelRigidbody.velocity;
		UnityEngine.Vector3 playerModelRigidbodyAngularVelocity = playerModelRigidbody.angularVelocity;

		RecycleCommand useSpecialSkillCommand = FactoryService.Build<RecycleCommand>(targetPlayerId);
        useSpecialSkillCommand.Execute();

		PlayerService.SetExtra(TargetType.Player, targetPlayerId, targetSkillTypeId);
		ResourceService.TakeOutOfPlay(TargetType.Player, targetPlayerId);
		ModuleService.StartDespawn(new MachineTransformMessage(playerModelRigidbodyCenterOfMass, playerModelRigidbodyRotation, targetPlayerId, playerModelRigidbodyVelocity, playerModelRigidbodyAngularVelocity));	

		if (!TargetIndexTable.IsLeftChildOf(targetPlayerId, targetSkillTypeId))
		{
			RecoveryService.RaiseOpBotSpawned(targetPlayerId, targetSkillTypeId);
		}
	}

	#endregion

}
