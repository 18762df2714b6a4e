/*
 * Tallies, per building ID, how many cubes of each cube type ID were collected, and sends the
 * tallies as one network request. CollectCubes counts only between EnableCollection and
 * DisableCollection, and returns the summed catalog cost of the cubes it saw. The shared
 * dictionary is sent and emptied on a forced dispatch, when Tick's countdown runs out, or on a
 * world switch outside the mothership. Each send restarts the countdown at five seconds.
 */
using System.Collections.Generic;
using Svelto.DataStructures;
using Svelto.IoC;
using Svelto.Ticker;

internal sealed class BaseBonusTicker : ComponentBase2, ITickable
{
    float _defendThePlayerBaseDefenseBonusTimer;
    bool _isBuilding;
    Dictionary<int, Dictionary<uint, uint>> _defendThePlayerBaseDefenseBonus = new Dictionary<int, Dictionary<uint, uint>>();

    public void ResetState() { }

    public void DisableCollection()
    {
        _isBuilding = false;
    }

    /// <summary>
    /// Returns 0 when collection is disabled, yet a forced dispatch still sends any tallies left
    /// from earlier calls.
    /// </summary>
    public uint CollectCubes(int buildingID, FasterList<CubeData> cubeViews, bool forceDispatch)
    {
        uint value = 0;

        if( _isBuilding )
        {
            value = RetrievePlayerBaseDefenseBonusAndStore( buildingID, cubeViews );
        }

        if( forceDispatch && _defendThePlayerBaseDefenseBonus.Count > 0 )
        {
            DispatchDefendThePlayerBaseDefenseBonusService();
        }
		
        return value;
    }

    /// <summary>
    /// For cubes of type IDs 7, 7 and 9 under building 3, the map gains {3: {7: 2, 9: 1}}, added to
    /// any counts already held, and the result is the three cubes' costs summed. An empty list adds
    /// no building entry and returns 0.
    /// </summary>
    private uint RetrievePlayerBaseDefenseBonusAndStore(int buildingID, FasterList<CubeData> cubeViews)
    {
        Dictionary<uint,uint> building;
        uint cubeID;

        uint totalPoints = 0;

        for (int i = 0; i < cubeViews.Count; i++)
        {
            CubeData currentCubeView = cubeViews[i];

            cubeID = currentCubeView.GetPersistentData().cubeType.ID;
            totalPoints += CubeCatalog.GetCost(currentCubeView.GetPersistentData().cubeType);
			
            building = null;
            if( !_defendThePlayerBaseDefenseBonus.TryGetValue( buildingID, out building ) )
            {
                building = new Dictionary<uint, uint>();
                _defendThePlayerBaseDefenseBonus.Add(buildingID, building);
            }
			
            if( !building.ContainsKey( cubeID ) )
            {
                building.Add(cubeID, 0);
            }
						
            building[cubeID]++;
        }

        return totalPoints;
    }

    IDispatchWorldSwitching _dispatchWorldSwitching;

    [Inject]
    internal IDispatchWorldSwitching WorldSwitching
    {
        private get { return _dispatchWorldSwitching; }
        set { _dispatchWorldSwitching = value; }
    }

    INetworkEventHandler _networkSender;
    [Inject]
    internal INetworkEventHandler NetworkSender
    {
        private get { return _networkSender; }
        set { _networkSender = value; }
    }

    CubePowerTable _cubeCatalog;
    [Inject]
    public CubePowerTable CubeCatalog
    {
        private get { return _cubeCatalog; }
        set { _cubeCatalog = value; }
    }

    public void OnDependenciesInjected()
    {
        // The iterator is created here, but its body runs only when the switch enumerates it, so
        // the mothership flag and tally count are read at switch time.
        WorldSwitching.OnWorldIsSwitching.Add(OnWorldIsSwitching());
    }

    public void Tick(float deltaSec)
    {
        // The countdown only runs while tallies are pending. It starts at zero, so the first Tick
        // with pending tallies sends at once.
        if (_defendThePlayerBaseDefenseBonus.Count > 0)
        {
            _defendThePlayerBaseDefenseBonusTimer -= deltaSec;
            if (_defendThePlayerBaseDefenseBonusTimer <= 0)
            {
                DispatchDefendThePlayerBaseDefenseBonusService();
            }
        }
    }

    public void EnableCollection()
    {
        _isBuilding = true;
    }

    private System.Collections.IEnumerator OnWorldIsSwitching()
    {
        if(!AppFlags.IsMothership)
        {
            if(_defendThePlayerBaseDefenseBonus.Count > 0)
            {
                DispatchDefendThePlayerBaseDefenseBonusService();
            }
        }

        yield break;
    }

    private void DispatchDefendThePlayerBaseDefenseBonusService()
    {
        if (_defendThePlayerBaseDefenseBonus.Count > 0)
        {
            NetworkSender.Handle( NetworkEvents.NetworkEvent.DefendTheBaseBonusRequest,
                new SaleTableSerializer( _defendThePlayerBaseDefenseBonus ) );
        }
        // Clearing and the timer reset happen even when nothing was sent.
        _defendThePlayerBaseDefenseBonus.Clear();
        _defendThePlayerBaseDefenseBonusTimer = 5.0f;
    }
}
