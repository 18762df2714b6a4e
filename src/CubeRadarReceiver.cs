/*
 * Watches for enemy radars within range of its part; while one is near it spins an inner sphere,
 * and it plays an alert when that state begins. Start keeps the receiver only when
 * DetectionService.IsPlayerSlot accepts the owner's number, and registers it with the hub, which
 * also supplies the enemy radar list; any other instance destroys this component. Scans are
 * throttled by a per-instance frame counter seeded from a static count, so different receivers
 * scan on different frames.
 */
using System.Collections.Generic;
using UnityEngine;
using Svelto.IoC;

public sealed class CubeRadarReceiver : MonoBehaviour, ILevelUpReceiver
{
    public float range;
    public float rotatingSpeed = 180;
    public Transform innerSphere;

    private bool _started;
    private bool _init=false;

    static int _count = 0;
    int _identity;

    float _range;
    bool _noEnemyRadarsAround;

    Vector3 _sphereAngularSpeed;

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
    internal TargetIndexTable SignalRegistry
    {
        private get { return _manualSignalRegistry; }
        set { _manualSignalRegistry = value; }
    }
    private TargetIndexTable _manualSignalRegistry;

    [Inject]
    internal ReceiverHub Hub
    {
        private get { return _manualHub; }
        set { _manualHub = value; }
    }
    private ReceiverHub _manualHub;

    void Start()
    {
        // Seeding with the running instance count staggers the scans: the first receiver scans on
        // its 32nd Update, the fifth on its 28th.
        _identity   = _count;
        _count++;
        _range = range;

        GameObject platform = GameObjectUtility.GetRootObject( transform );
        int playerID = LocatorService.FindPlayerID( TargetType.Player, platform );
        int playerNumber = SignalRegistry.Get( TargetType.Player, playerID );

        _init = DetectionService.IsPlayerSlot( playerNumber );

        _sphereAngularSpeed = new Vector3( 0, -rotatingSpeed, 0 );

        if ( _init )
            Hub.AddReceiverObject( this ); 
        else
            Destroy( this );

        _started = true;
    }

    public void LevelUp( OverclockerLevelData overclockerLevelData )
    {
        // Scaled from the inspector range each time, so level-ups do not compound.
        this._range = overclockerLevelData.receiverRange * range;
    }

    void Update()
    {
        CheckForJammersAround();
        RotateInnerSphere();
    }

    public float GetRange()
    {
        return _range;
    }

    void CheckForJammersAround()
    {
        if ( _identity > 30 )
        {
            List<CubeEnemyRadar> radarsList = Hub.GetEnemyRadarList();
            for ( int i = 0; i < radarsList.Count; i++ )
            {

                float distanceSQR = ( transform.position - radarsList[i].vertTrans.position ).sqrMagnitude;

                // Compares squared distances to avoid a square root; a range of 10 matches radars
                // closer than 10 units, which is 100 squared.
                bool foundSomeRadars = ( distanceSQR < _range * _range );

                if ( foundSomeRadars )
                {
                    SetupRadar( true );
                    // Returning here skips the counter reset, so while a radar stays in range the
                    // scan repeats every frame.
                    return;
                }
            }

            // No radar was found, so the 31-frame wait starts again before the next scan.
            _identity = 0;

            SetupRadar( false );
        }
        else
        {
            _identity ++;
        }
    }

    void SetupRadar( bool notNoEnemyRadarAround )
    {
        // The sound plays only on the change from no radar to a radar, not on every scan.
        if ( _noEnemyRadarsAround != notNoEnemyRadarAround )
        {
            if ( notNoEnemyRadarAround == true )
            {
                Fabric.EventManager.Instance.PostEvent( StringResolver.ResolveString( 85313606 ), Fabric.EventAction.PlaySound, null, this.gameObject );
            }
        }
        _noEnemyRadarsAround = notNoEnemyRadarAround;
    }

    void RotateInnerSphere()
    {
        if ( _noEnemyRadarsAround )
        {
            innerSphere.Rotate( _sphereAngularSpeed * Time.deltaTime, Space.Self );
        }
    }

    void OnEnable()
    {
        // The guards keep the hub away from Unity's OnEnable before Start and from an instance
        // that Start destroyed.
        if ( _started == true && _init == true )
            Hub.AddReceiverObject( this );
    }

    void OnDisable()
    {
        if ( _started == true && _init == true )
            Hub.RemoveReceiverObject( this );
    }
}
