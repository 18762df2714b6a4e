/*
 * Spins a jammer part's top faster the more enemy radars are reported for its owner, and registers
 * the part's jamming power with a shared jammer service. Start resolves the owning player's ID and
 * number from the root object. It then calls OnEnable itself, so the jammer registration and the
 * two enemy-radar listeners are attached only once those values exist; OnDisable undoes the same
 * registrations. The radar callbacks keep a counter that UpdateAV turns into an angular speed,
 * which Update applies every frame. LevelUp scales power and reports any gain to the jammer
 * service.
 */
using UnityEngine;
using Svelto.IoC;

public class CubeRadarJammer : MonoBehaviour, ILevelUpReceiver
{
    public float power = 2;
    public float minSpeed = 180;
    public float maxSpeed = 1080;

    private int _counter;
    private float _angularSpeed;
    private float _acceleration;

    [Inject]
    internal TargetObjectProvider LocatorService
    {
        private get { return _manualLocatorService; }
        set { _manualLocatorService = value; }
    }
    private TargetObjectProvider _manualLocatorService;
    
    [Inject]
    internal TargetAssignments DetectionService
    {
        private get { return _manualDetectionService; }
        set { _manualDetectionService = value; }
    }
    private TargetAssignments _manualDetectionService;
    
    [Inject]
    internal TargetIndexTable IdRegistry
    {
        private get { return _manualIdRegistry; }
        set { _manualIdRegistry = value; }
    }
    private TargetIndexTable _manualIdRegistry;

    [Inject]
    internal JammerVisibilityController JammerService
    {
        private get { return _manualJammerService; }
        set { _manualJammerService = value; }
    }
    private JammerVisibilityController _manualJammerService;

    [Inject]
    internal EnemyRadarNotifier EnemyFeed
    {
        private get { return _manualEnemyFeed; }
        set { _manualEnemyFeed = value; }
    }
    private EnemyRadarNotifier _manualEnemyFeed;

    public Transform top;

    private float _power;

    private int _playerID;
    private int _playerNumber;
    private bool _isLocalPlayer;
    private bool _started;


    /// <summary>
    /// Only notifications for this jammer's player number count. The first one, when the counter
    /// goes from 0 to 1, plays a sound, but only when DetectionService.IsPlayerSlot accepts that
    /// number.
    /// </summary>
    void CubeEnemyRadarNotification( int radarPlayerID, CubeEnemyRadar cubeEnemyRadar )
    {
        if ( radarPlayerID == _playerNumber )
        {
            _counter++;
            if ( _counter == 1 && DetectionService.IsPlayerSlot( radarPlayerID ) )
            {
                Fabric.EventManager.Instance.PostEvent( StringResolver.ResolveString( 85313625 ), Fabric.EventAction.PlaySound, null, gameObject );
            }
            UpdateAV();
        }
    }

    void CubeEnemyRadarDisconnectNotification( int playerID, CubeEnemyRadar cubeEnemyRadar )
    {
        if ( playerID == _playerNumber )
        {
            _counter--;
            UpdateAV();
        }
    }

    void Start()
    {
        _power = power;
        _angularSpeed = 0;
        // Step per extra radar, chosen so the tenth radar reaches maxSpeed: with the defaults,
        // (1080 - 180) / 9 = 100 degrees per second.
        _acceleration = ( maxSpeed - minSpeed ) / 9f;
        GameObject platform = GameObjectUtility.GetRootObject( transform );
        _playerID = LocatorService.FindPlayerID( TargetType.Player, platform );
        _playerNumber = IdRegistry.Get( TargetType.Player, _playerID );
        
        _isLocalPlayer = DetectionService.IsSameSlotAsPlayer( TargetType.Player, _playerNumber );
        _started = true;
        // Unity's own OnEnable ran before Start while _started was still false and did nothing, so
        // registration happens here.
        OnEnable();
	}

    public void LevelUp( OverclockerLevelData overclockerLevelData )
    {
        float oldPower = _power;
        // Scaled from the inspector base value, so repeated level-ups do not compound; only a rise
        // is sent to the service.
        _power = power * overclockerLevelData.jammerPower;
        float powerIncrease = _power - oldPower;
        if ( powerIncrease > 0 )
        {
            JammerService.AddJammerPower( _playerID, powerIncrease );
        }
    }

	void Update()
	{
        top.Rotate( -Vector3.up * _angularSpeed * Time.deltaTime, Space.Self );
	}

    public float GetPower()
    {
        return _power;
    }

    void UpdateAV()
    {
        // Speed is capped at ten radars. With the defaults, one radar gives 180, three give 180 +
        // 100 * 2 = 380, ten or more give 1080, and none stops the spin.
        int c = Mathf.Min( _counter, 10 );

        _angularSpeed = ( _counter > 0 ) ? minSpeed + _acceleration * ( c - 1 ) : 0;
    }

    void OnDisable()
    {
        if ( _started )
        {
            JammerService.RemoveJammer( _playerNumber, _playerID, _isLocalPlayer, this );
            EnemyFeed.RemoveContactGainedListener( CubeEnemyRadarNotification );
            EnemyFeed.RemoveContactLostListener( CubeEnemyRadarDisconnectNotification );
        }
    }

    void OnEnable()
    {
        if ( _started )
        {
            JammerService.AddJammer( _playerNumber, _playerID, this );
            EnemyFeed.AddContactGainedListener( CubeEnemyRadarNotification );
            EnemyFeed.AddContactLostListener( CubeEnemyRadarDisconnectNotification );
        }
    }
}
