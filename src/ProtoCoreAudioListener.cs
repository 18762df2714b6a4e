internal sealed class ProtoCoreAudioListener
{
    private TargetAssignments targetAssignments;
    private ICommandFactory commandFactory;

    public void Subscribe(CoreEventBus window, TargetAssignments matchDataSetter, ICommandFactory serviceContextFactory)
    {
        targetAssignments = matchDataSetter;
        commandFactory = serviceContextFactory;
        window.lgz(OnInitialized);
        window.lhb(OnBaseInitialized);
        window.lhd(OnAllyCoreSpawned);
        window.lhj(OnOpBotSpawned);
    }

    public void Unsubscribe(CoreEventBus window)
    {
        window.lha(OnInitialized);
        window.lhc(OnBaseInitialized);
        window.lhe(OnAllyCoreSpawned);
        window.lhk(OnOpBotSpawned);
    }

    void OnInitialized()
    {
        PlayAudioEvent(AudioFabricGameEvents.ProtCore_PreSpawnNot);
    }
    void OnBaseInitialized(UnityEngine.Vector3 position)
    {
        PlayAudioEvent(AudioFabricGameEvents.ProtCore_CoreSpawned);
    }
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
    
    void PlayAudioEvent(AudioFabricGameEvents audioEvent)
    {
        commandFactory
            .Build<AudioEventCommand>()
            .Inject(AudioFabricEvent.Name(audioEvent))
            .Execute();
    }
}
