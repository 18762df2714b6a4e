/*
 * Tracks who is inside one team's zone, one round at a time. Callers report each unit in range
 * through TryAddPlayer, then Tick compares the counts with the previous Tick and raises onEntered
 * or onExited on changes. Tick also raises onTick when the zone isn't held by both sides, then
 * clears the counts for the next round.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class ProximityCounter
{
	public ProximityCounter(TargetAssignments cachedUnitTeamDictionary, int selfTeamId, Vector3 position, float radius)
	{
		// onTick defaults to a no-op, but onEntered and onExited start null and must be assigned
		// before a Tick that raises them.
		this.onTick = new Action<int, List<int>, float>(ProximityCounter.IgnoreTick);
		this.enemiesInRange = new List<int>();
		this.targetAssignments = cachedUnitTeamDictionary;
		this.selfTeamId = selfTeamId;
		this.SetPosition(position);
		this.SetRadius(radius);
	}

	public Vector3 GetPosition()
	{
		return this.position;
	}

	private void SetPosition(Vector3 value)
	{
		this.position = value;
	}

	public float GetRadius()
	{
		return this.radius;
	}

	private void SetRadius(float value)
	{
		this.radius = value;
	}

	private int GetEnemyCount()
	{
		return this.enemiesInRange.Count;
	}

	public void TryAddPlayer(int unitId)
	{
		// A unit whose slot differs from selfTeamId is stored as an enemy id, and any other unit
		// only adds to the ally count; reporting one unit twice counts it twice.
		int teamId = this.targetAssignments.GetTargetSlot(TargetType.Player, unitId);
		if (this.IsEnemyTeam(teamId))
		{
			this.enemiesInRange.Add(unitId);
		}
		else
		{
			this.alliesInRange++;
		}
	}

	public void Tick(float deltaTime)
	{
		// onEntered fires when enemies arrive with no allies present, or when allies leave while
		// enemies stay. For example, last tick 1 ally and 2 enemies, now 0 allies and 2 enemies,
		// raises it. onExited mirrors this, and being an else branch it never fires in the same
		// tick.
		if ((this.EnemiesJustEntered() && !this.HasAllies()) || (this.AlliesJustLeft() && this.HasEnemies()))
		{
			this.onEntered(this.selfTeamId);
		}
		else if ((this.EnemiesJustLeft() && !this.HasAllies()) || (this.AlliesJustEntered() && this.HasEnemies()))
		{
			this.onExited(this.selfTeamId);
		}
		// onTick runs unless both sides are present, including when nobody is present, in which
		// case it gets an empty enemy list.
		if (!this.HasAllies() || !this.HasEnemies())
		{
			this.onTick(this.selfTeamId, this.enemiesInRange, deltaTime);
		}
		// Counts are saved and reset here, so every unit must be reported again before each Tick.
		this.previousEnemyCount = this.GetEnemyCount();
		this.enemiesInRange.Clear();
		this.previousAllyCount = this.alliesInRange;
		this.alliesInRange = 0;
	}

	private bool EnemiesJustEntered()
	{
		return this.previousEnemyCount == 0 && this.GetEnemyCount() > 0;
	}

	private bool IsEnemyTeam(int teamId)
	{
		return teamId != this.selfTeamId;
	}

	private bool HasAllies()
	{
		return this.alliesInRange > 0;
	}

	private bool EnemiesJustLeft()
	{
		return this.GetEnemyCount() == 0 && this.previousEnemyCount > 0;
	}

	private bool AlliesJustLeft()
	{
		return this.alliesInRange == 0 && this.previousAllyCount > 0;
	}

	private bool HasEnemies()
	{
		return this.GetEnemyCount() > 0;
	}

	private bool AlliesJustEntered()
	{
		return this.previousAllyCount == 0 && this.alliesInRange > 0;
	}

	private static void IgnoreTick(int teamId, List<int> units, float deltaTime)
	{
	}

	private TargetAssignments targetAssignments;

	public Action<int, List<int>, float> onTick;

	public Action<int> onEntered;

	public Action<int> onExited;

	private int selfTeamId;

	private List<int> enemiesInRange;

	private int previousEnemyCount;

	private int alliesInRange;

	private int previousAllyCount;

	private Vector3 position;

	private float radius;
}
