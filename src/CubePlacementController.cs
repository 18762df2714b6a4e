/*
 * Decides whether a cube of a given type may be placed and tells listeners why when it may not. It
 * tracks used and maximum capacity, both pushed from the spawn rules once OnDependenciesInjected
 * has registered for them. TryPlaceCube checks the placement source, the inventory count, capacity
 * and restriction in that order. Each failing check fires its own listener event and returns
 * false, and every listener starts as a no-op so firing never meets null.
 */
using Fabric;
using Svelto.IoC;
using System;
using System.Runtime.CompilerServices;

class CubePlacementController : ComponentBase2
{
	/// <summary>
	/// Sentinel meaning no server value has arrived yet; HasCapacityFor refuses placement while
	/// either capacity field still holds it.
	/// </summary>
	private const float NotSet = 4.2949673e+09f;

	private float usedCapacity;
	private float maxCapacity;
	private Action<CubeTypeID> onCubeBlocked;
	private Action onNotReady;
	private Action onLocked;
	private Action onPlaced;

	public CubePlacementController()
	{
		usedCapacity = NotSet;
		maxCapacity = NotSet;
		onCubeBlocked = (CubeTypeID id) => { };
		onNotReady = () => { };
		onLocked = () => { };
		onPlaced = () => { };
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddCubeBlockedListener(Action<CubeTypeID> action)
	{
			onCubeBlocked += action;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveCubeBlockedListener(Action<CubeTypeID> action)
	{
			onCubeBlocked -= action;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddNotReadyListener(Action action)
	{
			onNotReady += action;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveNotReadyListener(Action action)
	{
			onNotReady -= action;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddLockedListener(Action action)
	{
			onLocked += action;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveLockedListener(Action action)
	{
			onLocked -= action;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddPlacedListener(Action action)
	{
			onPlaced += action;
	}
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemovePlacedListener(Action action)
	{
			onPlaced -= action;
	}

	[Inject]
	internal ICubeInventory CubeInventory { private get; set; }
	[Inject]
	internal CubeSpawnRules ServerSignals { private get; set; }
	[Inject]
	internal CubePowerTable CubeCosts { private get; set; }
	[Inject]
	internal GunTypeValidator UnlockService { private get; set; }
	[Inject]
	internal MothershipStatusService MothershipStatus { private get; set; }
	[Inject]
	internal ChairRegistryService ChairRegistry { private get; set; }

	/// <summary>
	/// Must run after injection, because it uses ServerSignals to register the two capacity
	/// handlers.
	/// </summary>
	public void OnDependenciesInjected()
	{
		ServerSignals.RegisterPowerListener(OnCapacityChanged);
		ServerSignals.RegisterTotalListener(OnUsageChanged);
	}

	/// <summary>
	/// A source that is not fully loaded, or is dirty, returns false with no event. A gun cube that
	/// passes every check returns true without firing onPlaced.
	/// </summary>
	public bool TryPlaceCube(CubeTypeID cubeType, CubePlacementSource source)
	{
		if (source.IsCompletelyLoaded() && !source.IsDirty())
		{
			if (CubeInventory.GetCubeCount(cubeType) > 0)
			{
				if (HasCapacityFor(cubeType))
				{
					if (!IsLocked(cubeType))
					{
						if (!IsGunCube(cubeType))
						{
							onPlaced();
						}
						return true;
					}
					onLocked();
				}
				else
				{
					onNotReady();
				}
			}
			else
			{
				onCubeBlocked(cubeType);
				EventManager.Instance.PostEvent(StringResolver.ResolveString(85322100), EventAction.PlaySound);
			}
		}
		return false;
	}

	/// <summary>
	/// Only the raw capacity is kept; the per-cube modifier is read from CubeCosts in
	/// HasCapacityFor instead.
	/// </summary>
	private void OnCapacityChanged(uint capacity, float modifier)
	{
		maxCapacity = capacity;
	}

	private void OnUsageChanged(uint used)
	{
		usedCapacity = used;
	}

	private bool HasCapacityFor(CubeTypeID cubeType)
	{
		if (usedCapacity != NotSet && maxCapacity != NotSet)
		{
			uint cost = CubeCosts.GetCost(cubeType);
			float modifier = CubeCosts.GetCapacityModifier(cubeType);
			// Example: maxCapacity 1000 and modifier 1.5 give a limit of 1500, so with 1400 used a
			// cube costing 100 fits and one costing 101 does not. A zero-cost cube fits whatever
			// the usage.
			float limit = maxCapacity * modifier;
			if (cost == 0 || usedCapacity + cost <= limit)
			{
				return true;
			}
			return false;
		}
		return false;
	}

	private bool IsLocked(CubeTypeID cubeType)
	{
		// A restricted cube is locked only while at least one chair is registered.
		return CubeCosts.IsRestricted(cubeType) && ChairRegistry.GetCount() > 0;
	}

	private bool IsGunCube(CubeTypeID cubeType)
	{
		return UnlockService.IsGunType(cubeType);
	}
}
