/*
 * Tracks which team carries the protonium core. While the local team carries it during an active
 * game, each tick sends an EnterShieldWithCore network event, at most once per second. Framework
 * initialization subscribes to game lifecycle and core events, and framework destruction
 * unsubscribes them. Drop, kill and despawn events clear the carrier and call the controller's
 * place or despawn action. Pick-up resolves the carrier's rigidbody and attaches the core to it.
 * The ProtoniumCoreController supplies those actions through Add and Remove clears them, so core
 * events that arrive without a controller only update carrier state.
 */
using System;
using Svelto.Context;
using Svelto.ES.Legacy;
using Svelto.IoC;
using Svelto.Ticker;
using UnityEngine;

internal sealed class CoreShieldEngine : IWaitForFrameworkInitialization, IWaitForFrameworkDestruction,
                                                     IEngine, ITickable
{
    /// <summary>
    /// Only a ProtoniumCoreController is used. Its three methods are kept as delegates, so the
    /// event handlers can reach it without holding the controller itself.
    /// </summary>
    public void Add(IComponent component)
    {
        if (component is ProtoniumCoreController)
        {
            ProtoniumCoreController core = component as ProtoniumCoreController;
            
            _placeCoreOnGround = core.PlaceCoreOnGround;
            _attachCoreToPlayer = core.AttachCoreToPlayer;
            _despawnCore = core.DespawnCore;
        }
    }
    
    /// <summary>
    /// Clears all three delegates whatever component is passed in.
    /// </summary>
    public void Remove(IComponent component)
    {
        _placeCoreOnGround = null;
        _attachCoreToPlayer = null;
        _despawnCore = null;
    }

    public Type[] AcceptedComponents()
    {
        return new Type[]
               {
                       typeof(ProtoniumCoreController)
               };
    }

    public void OnFrameworkInitialized()
    {
        FrameworkLifecycle.AddOnGameStartedAction(OnGameStarted);
        FrameworkLifecycle.AddOnGameFinishedAction(OnGameFinished);

        CoreEventSource.AddOnProtoniumCoreDropped(OnProtoniumCoreDropped);
        CoreEventSource.AddOnProtoniumCorePickedUp(OnProtoniumCorePickedUp);
        CoreEventSource.AddOnProtoniumCoreKilledByEnemy(OnProtoniumCoreKilledByEnemy);
        CoreEventSource.AddOnProtoniumCoreDespawned(OnDespawnCore);

        // The audio and game-event listeners share the same event bus, and OnFrameworkDestroyed
        // unsubscribes both from it.
        _coreAudioListener.Subscribe(CoreEventSource, ShieldTargetRules, ShieldAnimator);
        _gameEventListener.SubscribeEvents(CoreEventSource);
    }
    
    public void OnFrameworkDestroyed()
    {
        FrameworkLifecycle.RemoveOnGameStartedAction(OnGameStarted);
        FrameworkLifecycle.RemoveOnGameFinishedAction(OnGameFinished);

        CoreEventSource.RemoveOnProtoniumCoreDropped(OnProtoniumCoreDropped);
        CoreEventSource.RemoveOnProtoniumCorePickedUp(OnProtoniumCorePickedUp);
        CoreEventSource.RemoveOnProtoniumCoreKilledByEnemy(OnProtoniumCoreKilledByEnemy);
        CoreEventSource.RemoveOnProtoniumCoreDespawned(OnDespawnCore);
        
        _coreAudioListener.Unsubscribe(CoreEventSource);
        _gameEventListener.UnsubscribeEvents(CoreEventSource);
    }
    
    public void Tick(float deltaSec)
    {
        // Both flags are needed: pick-up sets the carrying flag and game start sets the active
        // flag, so carrying before the game starts sends nothing.
        if (_isLocalTeamCarryingCore && _isGameActive)
            UpdatedCarryCore();
    }

    private void OnGameStarted()
    {
        _isGameActive = true;
    }
    
    private void OnGameFinished()
    {
        _isGameActive = false;
    }

    private void OnProtoniumCoreDropped(Vector3 pos)
    {
        // -1 means no team carries the core.
        _teamCarryingCore = -1;
        _isLocalTeamCarryingCore = false;

        if (_placeCoreOnGround != null)
            _placeCoreOnGround(pos);
    }

    private void OnProtoniumCorePickedUp(int teamId)
    {
        _teamCarryingCore = teamId;
        // Only a team that IsPlayerSlot accepts counts as local, and only then does Tick send the
        // repeat event.
        _isLocalTeamCarryingCore = ShieldTargetRules.IsPlayerSlot(_teamCarryingCore);
        // The team id is mapped to a player id through the index table before the rigidbody is
        // looked up.
        int playerId = TargetLookup.GetExtra(TargetType.Player, teamId);
        Rigidbody rb = CoreRigidbodyProvider.GetRigidbody(TargetType.Player, playerId);
        if (_attachCoreToPlayer != null)
            _attachCoreToPlayer(rb);
    }

    private void OnProtoniumCoreKilledByEnemy(Vector3 position)
    {
        _teamCarryingCore = -1;
        _isLocalTeamCarryingCore = false;
        
        if (_placeCoreOnGround != null)
            _placeCoreOnGround(position);
    }

    private void UpdatedCarryCore()
    {
        float currentTime = Time.time;
        // Example: _nextRepeatTime starts at 0, so the first eligible tick at time 5.0 sends the
        // event and sets the next send for 6.0. A tick at 5.5 sends nothing.
        if (currentTime > _nextRepeatTime)
        {
            _nextRepeatTime = currentTime + _timeBetweenRepeats;
            NetworkDispatcher.Handle(NetworkEvents.NetworkEvent.EnterShieldWithCore, new SerializableData());
        }
    }
    
    private void OnDespawnCore()
    {
        _teamCarryingCore = -1;
        _isLocalTeamCarryingCore = false;
        
        if (_despawnCore != null)
            _despawnCore();
    }
    
    private Action<Vector3> _placeCoreOnGround;
    private Action<Rigidbody> _attachCoreToPlayer;
    private Action _despawnCore;
    
    private ProtoCoreAudioListener _coreAudioListener = new ProtoCoreAudioListener();
    private GameEventListener _gameEventListener = new GameEventListener();
    
    private bool _isGameActive;
    private bool _isLocalTeamCarryingCore;
    private float _nextRepeatTime = 0;
    private float _timeBetweenRepeats = 1f;
    private int _teamCarryingCore = -1;

    #region Injections
    
    [Inject]
    public CoreEventBus CoreEventSource { private get; set; }

    [Inject]
    public TargetAssignments ShieldTargetRules { private get; set; }

    [Inject]
    public TargetIndexTable TargetLookup { private get; set; }

    [Inject]
    public BodyLookup CoreRigidbodyProvider { private get; set; }

    [Inject]
    public FrameworkLifecycleHub FrameworkLifecycle { private get; set; }
    
    [Inject]
    public INetworkEventHandler NetworkDispatcher { private get; set; }
    
    [Inject]
    public ICommandFactory ShieldAnimator { private get; set; }
    
    #endregion
}
