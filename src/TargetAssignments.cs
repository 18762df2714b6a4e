/*
 * Tracks which slot each target occupies, per TargetType. targetSlots maps a target id to its
 * slot, occupants maps a slot to its current targets, initialOccupants keeps what AddTarget
 * assigned, and availableTargets caches the targets outside the player's slot. The player's slot
 * is found by looking up the player's own target id under TargetType.Player, so that entry must
 * exist once a player slot is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal sealed class TargetAssignments
{
	private bool hasPlayerSlot;

	private int playerSlot;

	private Dictionary<TargetType, Dictionary<int, int>> targetSlots = new Dictionary<TargetType, Dictionary<int, int>>();

	private Dictionary<TargetType, Dictionary<int, List<int>>> occupants = new Dictionary<TargetType, Dictionary<int, List<int>>>();

	private Dictionary<TargetType, Dictionary<int, List<int>>> initialOccupants = new Dictionary<TargetType, Dictionary<int, List<int>>>();

	private Dictionary<TargetType, List<int>> availableTargets = new Dictionary<TargetType, List<int>>();

	internal void SetPlayerSlot(int ID)
	{
		this.playerSlot = ID;
		this.hasPlayerSlot = true;
	}

	internal int GetPlayerSlot()
	{
		return this.playerSlot;
	}

	public bool HasPlayerSlot()
	{
		return this.hasPlayerSlot;
	}

	public bool HasAnyTargets()
	{
		return this.occupants.Count != 0 && this.targetSlots.Count != 0;
	}

	public void AssignPlayerSlot(int userID)
	{
		this.SetPlayerSlot(userID);
	}

	public bool IsPlayerSlot(int userID)
	{
		return this.HasPlayerSlot() && userID == this.GetPlayerSlot();
	}

	/// <summary>
	/// The first target of a type creates all four per-type maps; a duplicate targetID for the same
	/// type throws from Dictionary.Add.
	/// </summary>
	public void AddTarget(TargetType type, int targetID, int platoonID)
	{
		if (!this.targetSlots.ContainsKey(type))
		{
			this.targetSlots[type] = new Dictionary<int, int>();
			this.occupants[type] = new Dictionary<int, List<int>>();
			this.initialOccupants[type] = new Dictionary<int, List<int>>();
			this.availableTargets[type] = new List<int>();
		}
		this.targetSlots[type].Add(targetID, platoonID);
		if (!this.occupants[type].ContainsKey(platoonID))
		{
			this.occupants[type].Add(platoonID, new List<int>());
			this.initialOccupants[type].Add(platoonID, new List<int>());
		}
		this.occupants[type][platoonID].Add(targetID);
		this.initialOccupants[type][platoonID].Add(targetID);
		this.RefreshAvailableTargets(type);
	}

	/// <summary>
	/// Moves a known or new target into memberID's slot. initialOccupants is left unchanged, so
	/// GetSlotBalance measures the drift. The type must already have been added.
	/// </summary>
	public void MoveTarget(TargetType type, int targetID, int memberID)
	{
		if (this.targetSlots[type].ContainsKey(targetID))
		{
			int key = this.targetSlots[type][targetID];
			if (this.occupants[type].ContainsKey(key))
			{
				this.occupants[type][key].Remove(targetID);
			}
		}
		if (!this.occupants[type].ContainsKey(memberID))
		{
			this.occupants[type][memberID] = new List<int>();
		}
		this.occupants[type][memberID].Add(targetID);
		this.targetSlots[type][targetID] = memberID;
		this.RefreshAvailableTargets(type);
	}

	/// <summary>
	/// The slot's list is kept even when it becomes empty.
	/// </summary>
	public void RemoveTarget(TargetType type, int targetID)
	{
		this.occupants[type][this.targetSlots[type][targetID]].Remove(targetID);
		this.targetSlots[type].Remove(targetID);
		this.RefreshAvailableTargets(type);
	}

	public int GetTargetSlot(TargetType type, int targetID)
	{
		return this.targetSlots[type][targetID];
	}

	public bool IsSameSlotAsPlayer(TargetType type, int targetID)
	{
		return this.HasPlayerSlot() && this.targetSlots[type][targetID] == this.targetSlots[TargetType.Player][this.GetPlayerSlot()];
	}

	public bool IsPlayerAt(int memberID)
	{
		return this.HasPlayerSlot() && this.targetSlots[TargetType.Player][this.GetPlayerSlot()] == memberID;
	}

	/// <summary>
	/// Recomputed lazily when the cached list is empty and a player slot exists; a type that was
	/// never added throws.
	/// </summary>
	public List<int> GetAvailableTargets(TargetType type)
	{
		if (this.hasPlayerSlot && this.availableTargets[type].Count <= 0)
		{
			this.RefreshAvailableTargets(type);
		}
		return this.availableTargets[type];
	}

	/// <summary>
	/// The read-only wrapper still reflects later changes to the slot's list.
	/// </summary>
	public ReadOnlyCollection<int> GetOccupants(TargetType type, int playerID)
	{
		return this.occupants[type][playerID].AsReadOnly();
	}

	public int CountOccupants(TargetType type, int playerID)
	{
		if (this.occupants.ContainsKey(type) && this.occupants[type].ContainsKey(playerID))
		{
			return this.occupants[type][playerID].Count;
		}
		return 0;
	}

	/// <summary>
	/// True only when exactly one slot holds targets, and playerID is then that slot; playerID
	/// stays -1 if no slot holds any. The loop stops at the second non-empty slot.
	/// </summary>
	public bool TryGetSoleOccupant(TargetType type, out int playerID)
	{
		int num = 0;
		playerID = -1;
		foreach (KeyValuePair<int, List<int>> current in this.occupants[type])
		{
			if (current.Value.Count > 0)
			{
				num++;
				playerID = current.Key;
				if (num > 1)
				{
					break;
				}
			}
		}
		return num == 1;
	}

	/// <summary>
	/// Initial count minus current count. A slot that started with 3 targets and now holds 1
	/// returns 2; a slot that only gained targets returns a negative number.
	/// </summary>
	public int GetSlotBalance(TargetType type, int playerID)
	{
		int count = this.occupants[type][playerID].Count;
		int count2 = this.initialOccupants[type].ContainsKey(playerID) ? this.initialOccupants[type][playerID].Count : 0;
		return count2 - count;
	}

	/// <summary>
	/// Refills the type's list with the targets of every slot except the player's; does nothing
	/// before a player slot is set.
	/// </summary>
	private void RefreshAvailableTargets(TargetType type)
	{
		if (!this.hasPlayerSlot)
		{
			return;
		}
		this.availableTargets[type].Clear();
		int memberID = this.targetSlots[TargetType.Player][this.GetPlayerSlot()];
		foreach (KeyValuePair<int, List<int>> current in this.occupants[type])
		{
			if (current.Key != memberID)
			{
				this.availableTargets[type].AddRange(current.Value);
			}
		}
	}
}
