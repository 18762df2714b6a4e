/*
 * Contract for a store of cube counts keyed by cube type: callers load, add, remove, set,
 * damage-mark or unlock cube types and save, and they observe the results through change listeners
 * and completion callbacks.
 */
#region Using Directives

using System;
using System.Collections.Generic;

#endregion


internal interface ICubeInventory
{
	/// <summary>
	/// Listeners receive the cube type together with a uint value for that type.
	/// </summary>
	void AddCubeChangeListener(Action<CubeTypeID, uint> listener);
	void RemoveCubeChangeListener(Action<CubeTypeID, uint> listener);
	uint GetCubeCount(CubeTypeID cubeType);
	uint GetPlacedCount(CubeTypeID cubeType);
	uint GetNotOwnedCount(CubeTypeID cubeType);
	void LoadCubes(IEnumerable<CubeData> cubes, Action onLoaded);
	void OnLoaded(Action callback);
	void AddCubes(CubeTypeID cubeType, uint count);
	void RemoveCubes(CubeTypeID cubeType, uint count);
	void MarkDamaged(CubeTypeID cubeType);
	void SetCubeCount(CubeTypeID cubeType, uint count);
	void Unlock(CubeTypeID cubeType);
	void Save();
	bool IsUnlocked(CubeTypeID cubeType);
	void OnSaved(Action callback);
}
