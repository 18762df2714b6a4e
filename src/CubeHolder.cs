/*
 * Tracks the player's part counts from the server plus a local adjustment for each part. The
 * inventory dictionary holds the server counts, and inventoryAdded holds local changes that reset
 * to zero on every server load and on Save. The available count is the server count minus the
 * adjustment, the placed count is the adjustment, and the not-owned count is any excess of the
 * adjustment over the server count. Listeners hear each change, and actions passed to OnSaved or
 * OnLoaded wait until a server load completes.
 */
using Svelto.Context;
using Svelto.ServiceLayer;
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class CubeHolder : ICubeInventory, IWaitForFrameworkInitialization
{
	/// <summary>
	/// Null until the first server load; IsUnlocked and every count method read it, so they expect
	/// that load to have finished.
	/// </summary>
	private Dictionary<uint, uint> inventory;

	private Dictionary<uint, uint> inventoryAdded;

	private Action<CubeTypeID, uint> onInventoryChangeAction;

	/// <summary>
	/// Actions waiting for the next successful load; starting with a no-op means the chain can be
	/// invoked without a null check.
	/// </summary>
	private Action waitingPartsActions;

	[Svelto.IoC.Inject]
	public IServiceRequestFactory ServiceRequestFactory
	{
		private get;
		set;
	}

	public CubeHolder()
	{
		waitingPartsActions = delegate
		{
		};
		onInventoryChangeAction = delegate
		{
		};
	}

	public void AddCubeChangeListener(Action<CubeTypeID, uint> onInventoryChange)
	{
		onInventoryChangeAction = (Action<CubeTypeID, uint>)Delegate.Combine(onInventoryChangeAction, onInventoryChange);
	}

	public void RemoveCubeChangeListener(Action<CubeTypeID, uint> onInventoryChange)
	{
		onInventoryChangeAction = (Action<CubeTypeID, uint>)Delegate.Remove(onInventoryChangeAction, onInventoryChange);
	}

	/// <summary>
	/// Runs the action at once if the inventory is already loaded; otherwise queues it.
	/// </summary>
	public void OnSaved(Action action)
	{
		if (inventory != null)
		{
			action();
		}
		else
		{
			waitingPartsActions = (Action)Delegate.Combine(waitingPartsActions, action);
		}
	}

	public void OnFrameworkInitialized()
	{
		IServiceRequest serviceRequest = ServiceRequestFactory.Create<IInventoryRequest>().SetAnswer(new ServiceAnswer<Dictionary<uint, uint>>(OnRequestDataSuccess, OnRequestDataFailure));
		serviceRequest.Execute();
	}

	/// <summary>
	/// Decrements each listed part's adjustment before reloading from the server, and the reload
	/// resets all adjustments to zero.
	/// </summary>
	public void LoadCubes(IEnumerable<CubeData> shopPartsList, Action action)
	{
		foreach (CubeData shopParts in shopPartsList)
		{
			Unlock(shopParts.CubeType().cubeType);
		}
		OnLoaded(action);
	}

	public void OnLoaded(Action action = null)
	{
		if (action != null)
		{
			waitingPartsActions = (Action)Delegate.Combine(waitingPartsActions, action);
		}
		// Each call sends a new request; all queued actions run on whichever success arrives
		// first, and the queue is then cleared.
		IServiceRequest serviceRequest = ServiceRequestFactory.Create<IInventoryRequest>().SetAnswer(new ServiceAnswer<Dictionary<uint, uint>>(OnRequestDataSuccess, OnRequestDataFailure));
		serviceRequest.Execute();
	}

	private void OnRequestDataFailure(ServiceBehaviour behaviour)
	{
		ErrorWindow.ShowStandardErrorWindow(behaviour);
	}

	private void OnRequestDataSuccess(Dictionary<uint, uint> parameter)
	{
		inventory = parameter;
		// Copies the keys and zeroes every value, so adjustments start at zero for exactly the
		// parts the server returned.
		inventoryAdded = new Dictionary<uint, uint>(parameter);
		foreach (KeyValuePair<uint, uint> item in inventory)
		{
			inventoryAdded[item.Key] = 0u;
		}
		foreach (KeyValuePair<uint, uint> item2 in inventory)
		{
			onInventoryChangeAction(new CubeTypeID(item2.Key), item2.Value);
		}
		waitingPartsActions();
		waitingPartsActions = delegate
		{
		};
	}

	private void OnPostNotificationsSuccess(Dictionary<uint, uint> parameter)
	{
		inventory = parameter;
		foreach (KeyValuePair<uint, uint> item in inventory)
		{
			onInventoryChangeAction(new CubeTypeID(item.Key), item.Value);
		}
	}

	public uint GetCubeCount(CubeTypeID cubeType)
	{
		uint result = 0u;
		if (IsUnlocked(cubeType))
		{
			uint num = inventory[cubeType.ID];
			uint num2 = inventoryAdded[cubeType.ID];
			// An adjustment above the server count would underflow the uint, so it is reported and
			// 0 is returned; otherwise, e.g. server 5 and adjustment 2, the result is 3.
			if (num < num2)
			{
				string message = string.Format(StringResolver.ResolveString(85314026), PlayerIOSession.GetInstance().GetUserId(), cubeType.ID.ToString(StringResolver.ResolveString(85313942)));
				ErrorReporter.SendBugReport(StringResolver.ResolveString(85313934), message, null, null);
				result = 0u;
			}
			else
			{
				result = num - num2;
			}
		}
		return result;
	}

	public uint GetNotOwnedCount(CubeTypeID cubeType)
	{
		uint result = 0u;
		if (IsUnlocked(cubeType))
		{
			uint num = inventory[cubeType.ID];
			uint num2 = inventoryAdded[cubeType.ID];
			// For example, server 3 and adjustment 5 give 2; when the adjustment does not exceed
			// the server count, the result is 0.
			if (num < num2)
			{
				result = num2 - num;
			}
		}
		return result;
	}

	public uint GetPlacedCount(CubeTypeID cubeType)
	{
		uint result;
		if (IsUnlocked(cubeType))
		{
			result = inventoryAdded[cubeType.ID];
		}
		else
		{
			result = 0u;
		}
		return result;
	}

	public void NotifyInventoryPartsViewed(CubeTypeID cubeType, uint amount)
	{
		LocalModifyInventory(cubeType, (int)amount);
	}

	public void MarkDamaged(CubeTypeID cubeType)
	{
		NotifyInventoryPartsViewed(cubeType, 1u);
	}

	public void Unlock(CubeTypeID cubeType)
	{
		LocalModifyInventory(cubeType, -1);
	}

	public void Save()
	{
		List<uint> list = new List<uint>(inventoryAdded.Keys);
		foreach (uint item in list)
		{
			inventoryAdded[item] = 0u;
		}
	}

	public void AddCubes(CubeTypeID cubeType, uint amount)
	{
		if (inventory.ContainsKey(cubeType.ID))
		{
			inventory[cubeType.ID] += amount;
		}
		else
		{
			inventory.Add(cubeType.ID, amount);
			inventoryAdded.Add(cubeType.ID, 0u);
		}
		onInventoryChangeAction(cubeType, GetCubeCount(cubeType));
	}

	public void SetCubeCount(CubeTypeID cubeType, uint amount)
	{
		RemoveCubes(cubeType, amount);
	}

	public void RemoveCubes(CubeTypeID cubeType, uint amount)
	{
		// Sets the server count to amount rather than subtracting it, and adds a zero adjustment
		// for a part not yet tracked.
		inventory[cubeType.ID] = amount;
		if (!inventoryAdded.ContainsKey(cubeType.ID))
		{
			inventoryAdded[cubeType.ID] = 0u;
		}
		onInventoryChangeAction(cubeType, GetCubeCount(cubeType));
	}

	private void LocalModifyInventory(CubeTypeID cubeType, int difference)
	{
		int num = (int)inventoryAdded[cubeType.ID];
		num += difference;
		// Clamp floors the result at zero: an adjustment of 0 plus -1 clamps to 0, while 2 plus 3
		// stays 5. The part must already be in inventoryAdded.
		inventoryAdded[cubeType.ID] = (uint)Mathf.Clamp(num, 0, num);
		onInventoryChangeAction(cubeType, GetCubeCount(cubeType));
	}

	public bool IsUnlocked(CubeTypeID cubeType)
	{
		if (inventory.ContainsKey(cubeType.ID))
		{
			return true;
		}
		return false;
	}
}
