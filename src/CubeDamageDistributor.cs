/*
 * Spreads weapon damage over a machine's cubes. DistributeDamage splits the power into a primary
 * share and a share depreciated by barrier and resistivity. ApplyFromCube then seeds a
 * breadth-first walk in SpreadDamage, which charges cubes through ConsumeCubeDamage until the
 * share is spent or no reachable cube is left, and records each charged cube's remaining value in
 * a counter dictionary. CollectHitEvents turns that dictionary into FireRequest entries.
 * ConsumeDamage and ApplyDamage instead lower a single cube's Health after listeners absorb part
 * of the power.
 */
using System.Linq;

internal class CubeDamageDistributor
{
	#region Events
	/// <summary>
	/// Starts as a no-op so ConsumeDamage can invoke it without a null check; listeners read the
	/// shared DamageEventArgs and raise its consumed field.
	/// </summary>
	private event System.Action<int, CubeData, DamageEventArgs> damageHandlers = (playerId, cube, args) => { return; };

	/// <summary>
	/// Synchronized makes the runtime hold a lock on this instance for the call, the same lock
	/// RemoveDamageListener takes.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void AddDamageListener(System.Action<int, CubeData, DamageEventArgs> value)
	{
		damageHandlers += value;
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveDamageListener(System.Action<int, CubeData, DamageEventArgs> value)
	{
		damageHandlers -= value;
	}
	#endregion

	#region properties

	[Svelto.IoC.Inject]
    public ICubeCatalog CubeCatalog { private get; set; }

	[Svelto.IoC.Inject]
    public CubePowerTable CubeTypeRules { private get; set; }
    #endregion //properties

	#region private fields
    /// <summary>
    /// One instance is reused by every ConsumeDamage call, so a listener must read it during the
    /// call and not keep it.
    /// </summary>
    readonly DamageEventArgs damageEvent = new DamageEventArgs();
	/// <summary>
	/// Cleared and refilled by each CalculateDamage call, which returns this same instance.
	/// </summary>
	System.Collections.Generic.Dictionary<CubeData, int> damageCounters = new System.Collections.Generic.Dictionary<CubeData, int>();

	/// <summary>
	/// The queue, sets and index list are static and reset at the start of each ApplyFromCube, so
	/// all instances share them and two walks running at once would overwrite each other's state.
	/// </summary>
	static readonly System.Collections.Generic.Queue<CubeData> pendingCubes = new System.Collections.Generic.Queue<CubeData>();
	static System.Collections.Generic.HashSet<CubeData> destroyedCubeSet = new System.Collections.Generic.HashSet<CubeData>();
	static readonly System.Collections.Generic.HashSet<CubeData> visitedCubes = new System.Collections.Generic.HashSet<CubeData>();
	/// <summary>
	/// Holds the neighbour indices of one cube at a time, with an initial capacity of 12.
	/// </summary>
	static readonly Svelto.DataStructures.FasterList<int> connectionOrder = new Svelto.DataStructures.FasterList<int>(12);
	#endregion //private fields

	#region public methods
	/// <summary>
	/// Returns null for a null cube. Otherwise the record is filled only when a rigidbody is given,
	/// and it stores the cube's Health as read after the damage is applied.
	/// </summary>
	public TargetRecord ApplyDamage(int targetPlayerId, CubeData targetCubeOnSkeleton, int damagePower, bool destroyForcibly, float damageRatio, int targetSectionType, UnityEngine.Rigidbody rigidbody, TargetType targetType)
	{
		if (targetCubeOnSkeleton == null)
			return null;
		
		ConsumeDamage(targetPlayerId, targetCubeOnSkeleton, damagePower, destroyForcibly, damageRatio, targetSectionType);
		
		TargetRecord damageCalculatorData = new TargetRecord();
		if (rigidbody != null)
		{
			damageCalculatorData.Body = rigidbody;
			damageCalculatorData.hitCounts.Add(targetCubeOnSkeleton, targetCubeOnSkeleton.Health);
			damageCalculatorData.TargetType = targetType;
		}
		return damageCalculatorData;
	}

	public void ConsumeDamage(int targetPlayerId, CubeData targetCubeOnSkeleton, int damagePower, bool destroyForcibly, float damageRatio, int targetSectionType)
	{
		// A forced hit removes the cube's whole Health and skips the listeners.
		if (destroyForcibly)
		{
			damagePower = targetCubeOnSkeleton.Health;
		}
		else
		{
            // Listeners see the full power in remaining and report what they absorbed in consumed,
            // which is reset to zero first.
            damageEvent.remaining = damagePower;
			damageEvent.power = targetSectionType;
            damageEvent.ratio = damageRatio;
			damageEvent.consumed = 0;
            damageHandlers(targetPlayerId, targetCubeOnSkeleton, damageEvent);
			// Non-forced damage is capped so Health stays at least 1. Example: Health 10, power
			// 25, listeners consume 5: min(20, max(9, 0)) = 9, leaving Health 1.
			int leastDamageValue = UnityEngine.Mathf.Max(targetCubeOnSkeleton.Health - 1, 0);
			damagePower = UnityEngine.Mathf.Min(damagePower - damageEvent.consumed, leastDamageValue);
		}

		// LostHealth grows by the same amount Health loses.
		targetCubeOnSkeleton.LostHealth += damagePower;
		targetCubeOnSkeleton.Health -= damagePower;
	}
	#endregion //public methods

	#region private methods
	/// <summary>
	/// Starts at a random position in the candidate set's enumeration order and steps forward,
	/// wrapping, until it finds a cube not in excluded. Returns null when candidates is not larger
	/// than excluded. The size check guarantees the loop ends, because with more candidates than
	/// excluded cubes at least one candidate cannot be excluded.
	/// </summary>
	CubeData PickRandomCube(System.Collections.Generic.HashSet<CubeData> excluded, System.Collections.Generic.HashSet<CubeData> candidates)
	{
		CubeData resultCube = null;
		if (candidates.Count > excluded.Count)
		{
			int index = UnityEngine.Random.Range(0, candidates.Count);
			do
			{
				// ElementAt enumerates the set from its start on every step, so each step costs up
				// to Count.
				resultCube = candidates.ElementAt(index);
				index = (index+1) % candidates.Count;
			} while(excluded.Contains(resultCube));
		}
		return resultCube;
	}

	bool IsBreedLinear(CubeTypeID cubeTypeID)
	{
		return CubeTypeRules.IsPilotSeat(cubeTypeID);
	}

	bool IsChassis(CubeTypeID cubeType)
	{
		// Looks the type up in the catalog and compares its category with Chassis.
		return CubeCatalog.CubeTypeDataOf(cubeType).cubeData.category == CubeCategory.Chassis;
	}
	
	internal void DistributeDamage(CubeData targetCube, int damagePower, float barrierProtectionPercent, float resistivityPercent, float damageRatio, ChunkStorage overlappedCubeCollection, ref System.Collections.Generic.Dictionary<CubeData, int> dynamiteCounterDictionary, TargetType targetType)
	{
        System.Collections.Generic.HashSet<CubeData> overlappingCubes = overlappedCubeCollection.GetAllCubes();

		CubeTypeID cubeTypeID = targetCube.GetPersistentData().cubeType;
		// A non-player target hit on a cube whose type passes IsBreedLinear takes no damage at
		// all.
		if (ShouldSkip(targetType, cubeTypeID))
			return;
		
		// For a player target, such a cube passes the hit to another random cube from the
		// overlapping set, and keeps the original target if none is left.
		if (IsBreedLinear(cubeTypeID))
		{
			var tempHashset = new System.Collections.Generic.HashSet<CubeData>();
			tempHashset.Add(targetCube);
			CubeData newTargetCube = PickRandomCube(tempHashset, overlappingCubes);
			if (newTargetCube != null)
				targetCube = newTargetCube;
		}
		

		int damageDepreciated = 0;
		// Protection applies only when the target has no bonus health left. Example:
		// barrierProtectionPercent 0.3 against a cube barrierProtection of 0.5 gives 0.15, and
		// resistivityPercent 0.2 against resistivity 0 gives 0.2. The clamped sum is 0.35, so
		// power 100 rounds to 35 depreciated, leaving 65 for the primary pass.
		if (targetCube.BonusHealth <= 0)
		{
			float barrierProtectionPercentDepreciated = barrierProtectionPercent*  (1 - targetCube.GetPersistentData().barrierProtection);
			float resistivityProtectionPercentDepreciated = resistivityPercent * (1 - targetCube.GetPersistentData().resistivity);
			float resultPercent = UnityEngine.Mathf.Clamp01(barrierProtectionPercentDepreciated + resistivityProtectionPercentDepreciated);
			damageDepreciated = UnityEngine.Mathf.RoundToInt(resultPercent * damagePower);
		}
			
		int damagePowerForPrimary = damagePower - damageDepreciated;
		
		// Counts the power spent so far in one pass; each pass starts it at zero.
		int primaryDynamiteCounterNeeded = 0;
        bool primaryDamageSuccess = ApplyFromCube(targetCube, damagePowerForPrimary, true, damageRatio, ref primaryDynamiteCounterNeeded, ref dynamiteCounterDictionary, overlappingCubes, targetType);

		// The depreciated share is spent only when the primary pass used its whole budget, that is
		// when ApplyFromCube returned false. This second pass has selfOnly false, so unless the
		// target is chassis it starts from the target's neighbours. Both passes write into the
		// same dictionary. When the primary share is 0 and a start cube exists, SpreadDamage
		// returns false before charging anything, so the whole power goes to this pass.
		if (damageDepreciated > 0 && !primaryDamageSuccess)
		{
			primaryDynamiteCounterNeeded = 0;
            ApplyFromCube(targetCube, damageDepreciated, false, damageRatio, ref primaryDynamiteCounterNeeded, ref dynamiteCounterDictionary, overlappingCubes, targetType);
		}
	}

	/// <summary>
	/// The returned dictionary is this instance's damageCounters, so the next call clears and
	/// refills what an earlier caller still holds.
	/// </summary>
	internal System.Collections.Generic.Dictionary<CubeData, int> CalculateDamage(CubeData targetCube, int damagePower, float barrierProtectionPercent, float resistivityPercent, float damageRatio, ChunkStorage overlappedCubeCollection, UnityEngine.Rigidbody rigidbody, TargetType targetType)
	{
		damageCounters.Clear();
		DistributeDamage(targetCube, damagePower, barrierProtectionPercent, resistivityPercent, damageRatio, overlappedCubeCollection, ref damageCounters, targetType);
		return damageCounters;
	}

    /// <summary>
    /// Sets up the walk's start cube and runs SpreadDamage. Returns true without spending anything
    /// for a null target, for a non-player target whose type passes IsBreedLinear, and for a player
    /// target of that type when no substitute can be picked. Otherwise it returns SpreadDamage's
    /// result, which is false when the budget ran out.
    /// </summary>
    bool ApplyFromCube(CubeData targetCube, int damagePowerForPrimary, bool selfOnly, float damageRatio, ref int primaryDynamiteCounterNeeded, ref System.Collections.Generic.Dictionary<CubeData, int> dynamiteCounterDictionary, System.Collections.Generic.HashSet<CubeData> overlappingCubes, TargetType targetType)
	{
		if (targetCube == null) return true;

		destroyedCubeSet.Clear();
		pendingCubes.Clear();
		visitedCubes.Clear();

		CubeTypeID cubeTypeID = targetCube.GetPersistentData().cubeType;
		if (IsBreedLinear(cubeTypeID))
		{
			destroyedCubeSet.Add(targetCube);
			if (targetType == TargetType.Player)
			{
				targetCube = PickRandomCube(destroyedCubeSet, overlappingCubes);
				if (targetCube == null) return true;
			}
			else
				return true;
		}
		else if (!selfOnly && !IsChassis(cubeTypeID))
		{
			// The start cube is marked as already handled, so SpreadDamage skips charging it and
			// only spreads to its neighbours.
			destroyedCubeSet.Add(targetCube);
		}		

		pendingCubes.Enqueue(targetCube);
		visitedCubes.Add(targetCube);
		
		bool primaryDamageSucceed = SpreadDamage(damageRatio, damagePowerForPrimary, ref primaryDynamiteCounterNeeded, ref destroyedCubeSet, ref dynamiteCounterDictionary, overlappingCubes, targetType);

		return primaryDamageSucceed;
	}

	/// <summary>
	/// Breadth-first walk from the queued start cube across cube connections. Each dequeued cube
	/// that is still standing is charged once and then added to destroyedCubes. The walk returns
	/// false as soon as the spent counter reaches damagePowerForPrimary, and returns true when the
	/// queue empties first.
	/// </summary>
	bool SpreadDamage(float damageRatio, int damagePowerForPrimary, ref int primaryDynamiteCounterNeeded, ref System.Collections.Generic.HashSet<CubeData> destroyedCubes, ref System.Collections.Generic.Dictionary<CubeData, int> dynamiteCounterDictionary, System.Collections.Generic.HashSet<CubeData> overlappingCubes, TargetType targetType)
	{
		while (pendingCubes.Count > 0)
		{
			
			// This check also catches a zero budget before the first cube is charged.
			if (primaryDynamiteCounterNeeded >= damagePowerForPrimary)
			{
				return false;
			}

			CubeData cube = pendingCubes.Dequeue();
			// A cube whose pending damage already covers its Health, or whose recorded remaining
			// value is at or below zero, is passed through. It is not charged, but its neighbours
			// are still queued.
			if (cube.PendingDamage >= cube.Health || (dynamiteCounterDictionary.ContainsKey(cube) && dynamiteCounterDictionary[cube] <= 0))
			{
				destroyedCubes.Add(cube);
			}

			if (!destroyedCubes.Contains(cube))
			{
                ConsumeCubeDamage(cube, damagePowerForPrimary, damageRatio, ref primaryDynamiteCounterNeeded, ref dynamiteCounterDictionary);
				destroyedCubes.Add(cube);
				if (primaryDynamiteCounterNeeded >= damagePowerForPrimary)
				{
					return false;
				}		
			}

			Svelto.DataStructures.FasterList<CubeConnection> connectionList = cube.GetConnection().GetNeighbours();

			// Neighbours are read through a list of indices handed to ShuffleFasterList, so the
			// connection list itself is never reordered.
			connectionOrder.Clear();

			for (int i = 0; i < connectionList.Count; ++i)
			{
				connectionOrder.Add(i);
			}

			GameObjectUtility.ShuffleFasterList(connectionOrder);

			for (int i = 0; i < connectionOrder.Count; ++i)
			{
				CubeData aCube = connectionList[connectionOrder[i]].GetCube();
				if (!visitedCubes.Contains(aCube))
				{
					// A neighbour whose type passes IsBreedLinear is marked destroyed but not
					// visited, and is never charged. For player targets, a random overlapping cube
					// not yet in destroyedCubes is queued in its place. That substitute may
					// already be queued, and the destroyedCubes check keeps it from being charged
					// twice.
					if (IsBreedLinear(aCube.GetPersistentData().cubeType))
					{
						destroyedCubes.Add(aCube);
						if (targetType == TargetType.Player)
						{
							aCube = PickRandomCube(destroyedCubes, overlappingCubes);
							if (aCube != null)
							{
								visitedCubes.Add(aCube);
								pendingCubes.Enqueue(aCube);
							}
						}
					}
					else
					{
						visitedCubes.Add(aCube);
						pendingCubes.Enqueue(aCube);
					}
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Appends to the caller's list, without clearing it, one FireRequest per dictionary entry,
	/// built from the cube's grid position and its recorded remaining value. The order follows the
	/// dictionary's enumeration.
	/// </summary>
	internal void CollectHitEvents(int targetPlayerId, System.Collections.Generic.Dictionary<CubeData, int> dynamiteCounterDictionary, ref System.Collections.Generic.List<FireRequest> dynamiteDamagesToSend, TargetType targetType, ChunkStorage overlappedCubeCollection)
	{
		foreach (var dynamiteCounterKeyValue in  dynamiteCounterDictionary)
		{
			var dynamiteDamageToSend = TimerInfoFactory.CreateTimerInfo(targetPlayerId, dynamiteCounterKeyValue.Key.GridPosition, dynamiteCounterKeyValue.Value, overlappedCubeCollection, targetType);
			dynamiteDamagesToSend.Add(dynamiteDamageToSend);
		}
	}

    /// <summary>
    /// Charges one cube against the budget left. The cube's remaining value comes from the
    /// dictionary, or on first contact from Health plus BonusHealth, less its PendingDamage. A
    /// normal cube takes the smaller of that and the budget left, and counts the same amount.
    /// </summary>
    void ConsumeCubeDamage(CubeData cube, int damagePowerForPrimary, float protoniumPercent, ref int primaryDynamiteCounterNeeded, ref System.Collections.Generic.Dictionary<CubeData, int> dynamiteCounterDictionary)
	{
		int cubeDamageRemain;
		if (!dynamiteCounterDictionary.TryGetValue(cube, out cubeDamageRemain))
		{
            cubeDamageRemain = cube.Health + cube.BonusHealth;
		}

        int damageToConsume = cubeDamageRemain - cube.PendingDamage;
        int toConsume = UnityEngine.Mathf.Min(damageToConsume, damagePowerForPrimary - primaryDynamiteCounterNeeded);
		int toCount = toConsume;

        // A protonium cube takes only protoniumPercent of the budget left, but its take is scaled
        // back up when counted. Example: budget left 100, protoniumPercent 0.25, cube room 50:
        // toConsume = min(50, 25) = 25 and toCount = ceil(25 / 0.25) = 100, which spends the whole
        // budget. With protoniumPercent 0 the cube takes nothing, while toCount keeps the unscaled
        // amount.
        if(cube.GetPersistentData().protoniumCube)
        {
			toConsume = UnityEngine.Mathf.Min(damageToConsume, UnityEngine.Mathf.CeilToInt((damagePowerForPrimary - primaryDynamiteCounterNeeded) * protoniumPercent));
            if (protoniumPercent > 0)
            {
                toCount = UnityEngine.Mathf.CeilToInt(toConsume / protoniumPercent);
            }
            
        }

        // Nothing is recorded when there is nothing to count, so a cube with no room left stays
        // out of the dictionary unless it was already in it.
        if (toCount > 0)
		{
			primaryDynamiteCounterNeeded += toCount;
            // Stores the value left after this charge; SpreadDamage treats a value at or below
            // zero as destroyed.
            dynamiteCounterDictionary[cube] = cubeDamageRemain - toConsume;
		}
	}

	// The names the weapons call the methods above by.
	internal void QueueDamage(int targetPlayerId, System.Collections.Generic.Dictionary<CubeData, int> dynamiteCounterDictionary, ref System.Collections.Generic.List<FireRequest> dynamiteDamagesToSend, TargetType targetType, ChunkStorage overlappedCubeCollection)
	{
		CollectHitEvents(targetPlayerId, dynamiteCounterDictionary, ref dynamiteDamagesToSend, targetType, overlappedCubeCollection);
	}

	/// <summary>
	/// Identical to QueueDamage; both only forward to CollectHitEvents.
	/// </summary>
	internal void BuildFireRequests(int targetPlayerId, System.Collections.Generic.Dictionary<CubeData, int> dynamiteCounterDictionary, ref System.Collections.Generic.List<FireRequest> dynamiteDamagesToSend, TargetType targetType, ChunkStorage overlappedCubeCollection)
	{
		CollectHitEvents(targetPlayerId, dynamiteCounterDictionary, ref dynamiteDamagesToSend, targetType, overlappedCubeCollection);
	}

	/// <summary>
	/// True only for non-player targets whose cube type passes IsBreedLinear.
	/// </summary>
	bool ShouldSkip(TargetType targetType, CubeTypeID cubeTypeID)
	{
		return targetType != TargetType.Player && IsBreedLinear(cubeTypeID);
	}
	#endregion //private methods

	#region data pools

    /// <summary>
    /// Shared argument object for damage listeners. remaining holds the incoming power, power holds
    /// the section type passed to ConsumeDamage, ratio holds the damage ratio, and consumed holds
    /// what listeners report they absorbed.
    /// </summary>
    public class DamageEventArgs
    {
        public int consumed;
        public int remaining;
        public int power;
        public float ratio;
    }
	#endregion

}
