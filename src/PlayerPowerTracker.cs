/*
 * Recomputes a machine's total power cost whenever the event bus reports a cube view status, and
 * passes the player id with that total to listeners. It subscribes once dependencies are injected
 * and unsubscribes when the framework is destroyed, and listener changes are locked on the
 * instance.
 */
using System.Runtime.CompilerServices;
using Svelto.Context;
using Svelto.IoC;

internal sealed class PlayerPowerTracker : ComponentBase2, IWaitForFrameworkDestruction
{
	private EventBus cubeEvents;

	private CubePowerTable powerLookup;

	private System.Action<int, uint> onPowerChanged = delegate
	{
	};

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddPowerListener(System.Action<int, uint> listener)
	{
		onPowerChanged += listener;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemovePowerListener(System.Action<int, uint> listener)
	{
		onPowerChanged -= listener;
	}

	[Inject]
	internal EventBus CubeEvents
	{
		private get
		{
			return cubeEvents;
		}
		set
		{
			cubeEvents = value;
		}
	}

	[Inject]
	internal CubePowerTable PowerLookup
	{
		private get
		{
			return powerLookup;
		}
		set
		{
			powerLookup = value;
		}
	}

	public void OnDependenciesInjected()
	{
		CubeEvents.AddStatusListener(OnCubeViewUpdated);
	}

	public void OnFrameworkDestroyed()
	{
		CubeEvents.RemoveStatusListener(OnCubeViewUpdated);
	}

	private void OnCubeViewUpdated(CubeViewInfo viewInfo)
	{
		CubeViewInfo info = viewInfo;
		Svelto.DataStructures.FasterList<CubeData> cubes = info.Machine.cubes;
		uint totalPower = 0u;
		// The cost of every cube is summed again on each update rather than adjusted by deltas,
		// and an empty machine reports 0.
		for (int i = 0; i < cubes.Count; i++)
		{
			totalPower += PowerLookup.GetCost(cubes[i].GetPersistentData().cubeType);
		}
		onPowerChanged(info.PlayerId, totalPower);
	}
}
