using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Svelto.Context;
using Svelto.IoC;

/// <summary>
/// Tracks a player's power limit and the summed power cost of placed cubes, and notifies listeners
/// when either changes. The limit is the current level's cpuPower, scaled by a multiplier: placing
/// a cube with a capacity modifier multiplies it in, and removing one divides it out. It is not
/// ready until both a player level and the level data have arrived, in either order. Each value
/// from the frame source also re-sends the limit, and listener changes are locked on the instance.
/// </summary>
internal sealed class LevelProgressionTracker : CubeSpawnRules, IWaitForFrameworkInitialization
{
	private List<LevelUpData> levelData;

	private uint playerLevel;

	private uint basePower;

	private float powerMultiplier;

	private bool isReady;

	private uint totalCubePower;

	private Action<uint, float> onPowerChanged;

	private Action<uint> onTotalChanged;

	private IPlayerLevel playerLevelSource;

	private IPlayerLevelData levelDataSource;

	private ChunkStorage cubePlacements;

	private CubePowerTable powerCalculator;

	private FrameSource frameTicker;

	[Inject]
	public IPlayerLevel PlayerLevelSource
	{
		private get
		{
			return playerLevelSource;
		}
		set
		{
			playerLevelSource = value;
		}
	}

	[Inject]
	public IPlayerLevelData LevelDataSource
	{
		private get
		{
			return levelDataSource;
		}
		set
		{
			levelDataSource = value;
		}
	}

	[Inject]
	public ChunkStorage CubePlacements
	{
		private get
		{
			return cubePlacements;
		}
		set
		{
			cubePlacements = value;
		}
	}

	[Inject]
	public CubePowerTable PowerCalculator
	{
		private get
		{
			return powerCalculator;
		}
		set
		{
			powerCalculator = value;
		}
	}

	[Inject]
	public FrameSource FrameTicker
	{
		private get
		{
			return frameTicker;
		}
		set
		{
			frameTicker = value;
		}
	}

	public LevelProgressionTracker()
	{
		// uint.MaxValue means no level has been received yet, and RefreshLevel checks for it.
		playerLevel = uint.MaxValue;
		basePower = int.MaxValue;
		powerMultiplier = 1f;
		// Empty delegates let the events be invoked without null checks.
		onPowerChanged = delegate
		{
		};
		onTotalChanged = delegate
		{
		};
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	private void AddPowerHandler(Action<uint, float> listener)
	{
		onPowerChanged += listener;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	private void RemovePowerHandler(Action<uint, float> listener)
	{
		onPowerChanged -= listener;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	private void AddTotalHandler(Action<uint> listener)
	{
		onTotalChanged += listener;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	private void RemoveTotalHandler(Action<uint> listener)
	{
		onTotalChanged -= listener;
	}

	public void OnFrameworkInitialized()
	{
		FrameTicker.AddValueListener(delegate
		{
			uint num = CalculateMaxPower();
			onPowerChanged(num, powerMultiplier);
		});
		PlayerLevelSource.OnPlayerLevelChanged(delegate(uint level)
		{
			playerLevel = level;
			RefreshLevel();
		});
		LevelDataSource.OnLevelDataLoaded(OnLevelDataLoaded);
		CubePlacements.AddCubeAddedListener(OnCubeAdded);
		CubePlacements.AddCubeRemovedListener(OnCubeRemoved);
	}

	public void RegisterPowerListener(Action<uint, float> listener)
	{
		AddPowerHandler(listener);
		// Once ready, a new power listener gets the current limit at once; total listeners get no
		// such replay.
		if (isReady)
		{
			uint arg = CalculateMaxPower();
			listener(arg, powerMultiplier);
		}
	}

	public void RegisterTotalListener(Action<uint> listener)
	{
		AddTotalHandler(listener);
	}

	public void UnregisterPowerListener(Action<uint, float> listener)
	{
		RemovePowerHandler(listener);
	}

	public void UnregisterTotalListener(Action<uint> listener)
	{
		RemoveTotalHandler(listener);
	}

	private void OnLevelDataLoaded(List<LevelUpData> data)
	{
		levelData = data;
		RefreshLevel();
	}

	private void OnCubeAdded(Byte3 position, Cube cube)
	{
		if (cube != null)
		{
			CubeTypeID cubeType = cube.GetData().GetPersistentData().cubeType;
			totalCubePower += PowerCalculator.GetCost(cubeType);
			onTotalChanged(totalCubePower);
			float num = PowerCalculator.GetCapacityModifier(cubeType);
			// A modifier of 1 would change nothing, and 0 is skipped on both add and remove, so
			// the multiplier never becomes 0 and is never divided by 0. For example, adding a cube
			// with modifier 1.5 to a multiplier of 1 gives 1.5.
			if (num != 1f && num != 0f)
			{
				powerMultiplier *= num;
				uint arg = CalculateMaxPower();
				onPowerChanged(arg, powerMultiplier);
			}
		}
	}

	private void OnCubeRemoved(Byte3 position, Cube cube)
	{
		if (cube != null)
		{
			CubeTypeID cubeType = cube.GetData().GetPersistentData().cubeType;
			// The total is unsigned, so this relies on the cube's cost having been added earlier.
			totalCubePower -= PowerCalculator.GetCost(cubeType);
			onTotalChanged(totalCubePower);
			float num = PowerCalculator.GetCapacityModifier(cubeType);
			if (num != 1f && num != 0f)
			{
				powerMultiplier /= num;
				uint arg = CalculateMaxPower();
				onPowerChanged(arg, powerMultiplier);
			}
		}
	}

	private uint CalculateMaxPower()
	{
		// The cast truncates: 101 times 1.5 is 151.5, which gives 151.
		return (uint)((float)basePower * powerMultiplier);
	}

	private void RefreshLevel()
	{
		if (playerLevel != uint.MaxValue && levelData != null)
		{
			// Both inputs are present now, so later power listeners get an immediate value.
			isReady = true;
			// playerLevel indexes levelData directly, so the list needs an entry for every level
			// that can be reported.
			basePower = levelData[(int)playerLevel].cpuPower;
			uint arg = CalculateMaxPower();
			onPowerChanged(arg, powerMultiplier);
			onTotalChanged(totalCubePower);
		}
	}
}
