/// <summary>
/// Plays a tower-under-attack voice line when a fusion tower in the player's slot is hit, with at
/// most one play per event every 10 seconds. On framework initialization it seeds a last-play time
/// for each of the three tower events and subscribes to tower hits, and on destruction it
/// unsubscribes. Each hit is checked with the team query, its tower index is mapped to an audio
/// event, and the event is played through an AudioEventCommand built by the factory.
/// </summary>
internal sealed class TowerUnderAttackAudioHandler : Svelto.Context.IWaitForFrameworkDestruction, Svelto.Context.IWaitForFrameworkInitialization {
	private System.Collections.Generic.Dictionary<AudioFabricGameEvents, float> _lastPlayTimes = new System.Collections.Generic.Dictionary<AudioFabricGameEvents, float>();
	private ButtonService _towerRegistry;
	private TargetAssignments _teamQuery;
	private ICommandFactory _audioFactory;
    public TowerUnderAttackAudioHandler() {
    }
    [Svelto.IoC.Inject]
    public ButtonService TowerRegistry {
		private get { return _towerRegistry; }
		set { _towerRegistry = value; }
    }
    [Svelto.IoC.Inject]
    public TargetAssignments TeamQuery {
		private get { return _teamQuery; }
		set { _teamQuery = value; }
    }
    [Svelto.IoC.Inject]
    public ICommandFactory AudioFactory {
		private get { return _audioFactory; }
		set { _audioFactory = value; }
    }
    public void OnFrameworkInitialized() {
        for (int i = 0; i < 3; i++) {
            // Seeding every key at 0 keeps the dictionary lookup below from throwing. It also
            // means hits in the first 10 seconds of game time stay silent, since elapsed time is
            // then measured from 0.
            _lastPlayTimes[GetAudioEvent(i)] = 0f;
        }
        TowerRegistry.AddTowerHitListener(OnTowerDamaged);
    }
    public void OnFrameworkDestroyed() {
        TowerRegistry.RemoveTowerHitListener(OnTowerDamaged);
    }
    private void OnTowerDamaged(int playerId, int towerIndex, Svelto.DataStructures.FasterList<CubeData> destroyedCubes) {
        if (TeamQuery.IsSameSlotAsPlayer(TargetType.FusionTower, towerIndex)) {
            AudioFabricGameEvents audioEvent = GetAudioEvent(towerIndex);
            PlayUnderAttackAudio(audioEvent);
        }
    }
    private AudioFabricGameEvents GetAudioEvent(int towerIndex) {
        AudioFabricGameEvents audioEvent = AudioFabricGameEvents.TFTUnderAttackVO;
        // Indices that match none of top, mid or bot fall back to the top tower event and share
        // its cooldown.
        switch ((TowerSlot)towerIndex) {
            case TowerSlot.top: {
                audioEvent = AudioFabricGameEvents.TFTUnderAttackVO;
                break;
            }
            case TowerSlot.mid: {
                audioEvent = AudioFabricGameEvents.MFTUnderAttackVO;
                break;
            }
            case TowerSlot.bot: {
                audioEvent = AudioFabricGameEvents.BFTUnderAttackVO;
                break;
            }
        }
        return audioEvent;
    }
    private void PlayUnderAttackAudio(AudioFabricGameEvents audioEvent) {
        // Uses game time. After a play at 18 s, a hit at 25 s (7 s elapsed) is skipped, while a
        // hit at 29 s plays and resets the time.
        float elapsed = UnityEngine.Time.time - _lastPlayTimes[audioEvent];
        if (elapsed > 10f) {
            _lastPlayTimes[audioEvent] = UnityEngine.Time.time;
            // The event name is looked up by the enum's integer value in
            // AudioFabricEvent.StringEvents.
            AudioFactory.Build<AudioEventCommand>().Inject(AudioFabricEvent.StringEvents[(int)audioEvent]).Execute();
        }
    }
}
