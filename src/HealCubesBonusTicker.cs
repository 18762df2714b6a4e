/*
 * Counts healed cubes per player and per cube type, then sends the whole table in one network
 * request. It sends five seconds after the first recorded heal, or at once when the world switches
 * outside the mothership. RecordHeals fills the nested dictionary and starts the timer, Tick
 * counts the timer down, and SendHeals sends the table and clears it.
 */
using System.Collections;
using System.Collections.Generic;
using Svelto.DataStructures;
using Svelto.IoC;
using Svelto.Ticker;

internal sealed class HealCubesBonusTicker : ITickable, ITickableBase
{
	private IDispatchWorldSwitching _worldSwitching;
	private CubePowerTable _dataService;
	private INetworkEventHandler _networkSender;
	private Dictionary<int, Dictionary<uint, uint>> _heals = new Dictionary<int, Dictionary<uint, uint>>();
	private float _sendTimer = -1f;

	[Inject]
	public IDispatchWorldSwitching WorldSwitching
	{
		private get { return _worldSwitching; }
		set { _worldSwitching = value; }
	}

	[Inject]
	public CubePowerTable DataService
	{
		private get { return _dataService; }
		set { _dataService = value; }
	}

	[Inject]
	public INetworkEventHandler NetworkSender
	{
		private get { return _networkSender; }
		set { _networkSender = value; }
	}

	public void Subscribe()
	{
		WorldSwitching.OnWorldIsSwitching.Add(OnWorldSwitching());
	}

	public void Unsubscribe()
	{
	}

	/// <summary>
	/// Each cube adds one to its player's count for its type ID; for example, two cubes of type 7
	/// healed by player 3 give _heals[3][7] == 2.
	/// </summary>
	public void RecordHeals(int playerId, FasterList<CubeData> cubes)
	{
		for (int i = 0; i < cubes.Count; i++)
		{
			CubeData cube = cubes[i];
			Dictionary<uint, uint> healsByType;
			if (!_heals.TryGetValue(playerId, out healsByType))
			{
				healsByType = new Dictionary<uint, uint>();
				_heals.Add(playerId, healsByType);
			}
			uint cubeTypeId = cube.GetPersistentData().cubeType.ID;
			if (!healsByType.ContainsKey(cubeTypeId))
			{
				healsByType.Add(cubeTypeId, 0u);
			}
			healsByType[cubeTypeId]++;
		}
		// The timer is restarted only when it is idle, so later heals join the batch that is
		// already waiting.
		if (_sendTimer < 0f)
		{
			_sendTimer = 5f;
		}
	}

	public void Tick(float deltaTime)
	{
		if (_sendTimer >= 0f)
		{
			_sendTimer -= deltaTime;
			if (_sendTimer <= 0f)
			{
				SendHeals();
			}
		}
	}

	private IEnumerator OnWorldSwitching()
	{
		if (!AppFlags.IsMothership)
		{
			SendHeals();
		}
		yield break;
	}

	private void SendHeals()
	{
		if (_heals.Count > 0)
		{
			NetworkSender.Handle(NetworkEvents.NetworkEvent.HealCubesBonusRequest, (SerializableData)new NestedDictionaryBlob(_heals));
			_heals.Clear();
		}
	}
}
