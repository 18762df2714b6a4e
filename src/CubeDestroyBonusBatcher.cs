/*
 * Batches destroyed-cube counts into one DestroyCubesBonusRequest network event.
 * RecordCubeDestruction adds counts and returns their summed power at once. Tick flushes after 5
 * seconds of dirty time, and a world switch flushes immediately unless the app is shutting down.
 */
using System.Collections;
using System.Collections.Generic;
using Svelto.DataStructures;
using Svelto.IoC;
using Svelto.Ticker;

sealed class CubeDestroyBonusBatcher : ComponentBase2, ITickable
{
	bool _dirty;

	float _passedTime;

	/// <summary>
	/// Keyed first by the cubeType argument and then by each cube's own type ID, counting
	/// destructions; two cubes of ID 7 and one of ID 9 under 2 give {2: {7: 2, 9: 1}}.
	/// </summary>
	Dictionary<int, Dictionary<uint, uint>> _cubeTypesToDestroy = new Dictionary<int, Dictionary<uint, uint>>();

	[Inject]
	internal INetworkEventHandler Network
	{
		private get;
		set;
	}

	[Inject]
	public IDispatchWorldSwitching WorldSwitchDispatcher
	{
		private get;
		set;
	}

	[Inject]
	public CubePowerTable BonusCalculator
	{
		private get;
		set;
	}

	[Inject]
	internal CameraProbe PlayerPlatoon
	{
		private get;
		set;
	}

	public void OnDependenciesInjected()
	{
		WorldSwitchDispatcher.OnWorldIsSwitching.Add(OnWorldIsSwitching());
	}

	/// <summary>
	/// An empty list returns 0 and leaves both the batch and _dirty untouched.
	/// </summary>
	public uint RecordCubeDestruction(int cubeType, FasterList<CubeData> cubeList)
	{
		uint num = 0u;
		for (int i = 0; i < cubeList.Count; i++)
		{
			CubeData cubeData = cubeList[i];
			Dictionary<uint, uint> value = null;
			if (!_cubeTypesToDestroy.TryGetValue(cubeType, out value))
			{
				value = new Dictionary<uint, uint>();
				_cubeTypesToDestroy.Add(cubeType, value);
			}
			uint id = cubeData.GetInfo().cubeType.ID;
			if (!value.ContainsKey(id))
			{
				value.Add(id, 0u);
			}
			value[id]++;
			uint num2 = BonusCalculator.GetPower(cubeData.GetInfo().cubeType);
			num += num2;
			_dirty = true;
		}
		return num;
	}

	public void Tick(float dt)
	{
		if (_dirty)
		{
			// Time only accumulates while unsent data exists; with dt 1.5 the fourth dirty tick
			// reaches 6 and flushes.
			_passedTime += dt;
			if (_passedTime >= 5f)
			{
				FlushBonusRequests();
			}
		}
	}

	private IEnumerator OnWorldIsSwitching()
	{
		if (!AppFlags.IsShuttingDown)
		{
			FlushBonusRequests();
		}
		yield break;
	}

	public void OnWorldSwitched()
	{
	}

	public void FlushBonusRequests()
	{
		_dirty = false;
		_passedTime = 0f;
		if (_cubeTypesToDestroy.Count > 0)
		{
			Network.Handle(NetworkEvents.NetworkEvent.DestroyCubesBonusRequest, (SerializableData)new NestedDictionaryBlob(_cubeTypesToDestroy));
			_cubeTypesToDestroy.Clear();
		}
	}
}
