/// <summary>
/// Plays audio cues for core events on a CoreEventBus. Subscribe stores the slot assignments and
/// the command factory, then registers four handlers. Each handler maps its event to an
/// AudioFabricGameEvents value. The core-taken and bot-spawned handlers pick the ally or enemy
/// variant by checking whether the player shares the local player's slot. PlayAudioEvent builds an
/// AudioEventCommand, injects the event name into it and runs it.
/// </summary>
internal sealed class ProtoCoreAudioListener
{
    private TargetAssignments targetAssignments;
    private ICommandFactory commandFactory;

    public void Subscribe(CoreEventBus window, TargetAssignments matchDataSetter, ICommandFactory serviceContextFactory)
    {
        targetAssignments = matchDataSetter;
        commandFactory = serviceContextFactory;
        window.AddOnPreSpawnNotice(OnInitialized);
        window.AddOnCoreAppeared(OnBaseInitialized);
        window.AddOnCoreTaken(OnAllyCoreSpawned);
        window.AddOnOpBotSpawned(OnOpBotSpawned);
    }

    /// <summary>
    /// Leaves the stored dependencies in place. It must be given the bus that was passed to
    /// Subscribe.
    /// </summary>
    public void Unsubscribe(CoreEventBus window)
    {
        window.RemoveOnPreSpawnNotice(OnInitialized);
        window.RemoveOnCoreAppeared(OnBaseInitialized);
        window.RemoveOnCoreTaken(OnAllyCoreSpawned);
        window.RemoveOnOpBotSpawned(OnOpBotSpawned);
    }

    void OnInitialized()
    {
        PlayAudioEvent(AudioFabricGameEvents.ProtCore_PreSpawnNot);
    }
    void OnBaseInitialized(UnityEngine.Vector3 position)
    {
        PlayAudioEvent(AudioFabricGameEvents.ProtCore_CoreSpawned);
    }
    /// <summary>
    /// A same-slot player gets the ally cue; any other player gets the enemy cue.
    /// </summary>
    void OnAllyCoreSpawned(int playerId)
    {
        bool isAlly = targetAssignments.IsSameSlotAsPlayer(TargetType.Player, playerId);
        if (isAlly)
        {
            PlayAudioEvent(AudioFabricGameEvents.ProtCore_AllyHasCore);
        }
        else
        {
            PlayAudioEvent(AudioFabricGameEvents.ProtCore_EnemyHasCore);
        }

    }
    void OnOpBotSpawned(int playerId, int botId)
    {
        bool isAlly = targetAssignments.IsSameSlotAsPlayer(TargetType.Player, playerId);
        if (isAlly)
        {
            PlayAudioEvent(AudioFabricGameEvents.ProtCore_AllySpawnOPBot);
        }
        else
        {
            PlayAudioEvent(AudioFabricGameEvents.ProtCore_EnemySpawnOPBot);
        }

    }
    
    /// <summary>
    /// Builds a new command for every cue, so Subscribe must have stored commandFactory first.
    /// </summary>
    void PlayAudioEvent(AudioFabricGameEvents audioEvent)
    {
        commandFactory
            .Build<AudioEventCommand>()
            .Inject(AudioFabricEvent.Name(audioEvent))
            .Execute();
    }
}
