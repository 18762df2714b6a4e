/*
 * Keeps the cubes of a build grid in a map from packed coordinates to Cube entries. A cube whose
 * connection points reach past its own cell also gets a non-root entry at each of those cells,
 * sharing its CubeData and GameObject. SetCube and UpdateCube add a cube, or remove it when given
 * a null GameObject, and raise the added or removed listeners; the WithoutEvents methods change
 * the same state silently. A separate set of CubeData counts distinct cubes, and ToMachineModel
 * writes out only root entries.
 */
using System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

internal sealed class CubeGrid : ChunkStorage
{
	public CubeGrid()
	{
		// Each axis defaults to 255, so until SetSize is called IsInBounds accepts coordinates 0
		// to 254.
		byte sizeX = byte.MaxValue;
		this.sizeX = sizeX;
		byte sizeY = byte.MaxValue;
		this.sizeY = sizeY;
		byte sizeZ = byte.MaxValue;
		this.sizeZ = sizeZ;
		// The listeners start as empty static handlers, so raising them never needs a null check.
		this.cubeAdded = new Action<Byte3, Cube>(CubeGrid.IgnoreCubeAdded);
		this.cubeRemoved = new Action<Byte3, Cube>(CubeGrid.IgnoreCubeRemoved);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public override void AddCubeAddedListener(Action<Byte3, Cube> listener)
	{
		this.cubeAdded += listener;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public override void RemoveCubeAddedListener(Action<Byte3, Cube> listener)
	{
		this.cubeAdded -= listener;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public override void AddCubeRemovedListener(Action<Byte3, Cube> listener)
	{
		this.cubeRemoved += listener;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public override void RemoveCubeRemovedListener(Action<Byte3, Cube> listener)
	{
		this.cubeRemoved -= listener;
	}

	public override void SetSize(byte sizeX, byte sizeY, byte sizeZ)
	{
		this.sizeX = sizeX;
		this.sizeY = sizeY;
		this.sizeZ = sizeZ;
	}

	public override Byte3 GetSize()
	{
		return new Byte3(this.sizeX, this.sizeY, this.sizeZ);
	}

	/// <summary>
	/// A null GameObject removes the cube at coords; otherwise the cube and its extra cells are
	/// stored, and cubeAdded fires once, for the root entry.
	/// </summary>
	public override void SetCube(Byte3 coords, CubeData ecs, GameObject cubeGO)
	{
		if (cubeGO == null)
		{
			this.RemoveCube(coords);
		}
		else
		{
			Cube addedCube = this.CreateCube(ref coords, ecs, cubeGO);
			this.SetCube(coords, addedCube);
		}
	}

	/// <summary>
	/// Builds the root entry. For each connection point whose offset has sqrMagnitude above 0.1
	/// (longer than about 0.316), it stores a non-root entry at coords plus the offset turned by
	/// the cube's rotation, and records that cell in OccupiedCells so UnregisterCube can drop it
	/// later. Extra cells are stored without raising cubeAdded.
	/// </summary>
	private Cube CreateCube(ref Byte3 coords, CubeData ecs, GameObject cubeGO)
	{
		Cube addedCube = new Cube(cubeGO, ecs, coords, true);
		List<ConnectionPoint> cps = ecs.GetConnection().GetConnectionPoints();
		for (int i = 0; i < cps.Count; i++)
		{
			ConnectionPoint cp = cps[i];
			if (cp.offset.sqrMagnitude > 0.1f)
			{
				Byte3 offsetCoords = coords + new Byte3(CubeInfo.GetRotation(ecs.RotationIndex) * cp.offset);
				this.StoreCube(offsetCoords, new Cube(cubeGO, ecs, coords, false));
				addedCube.GetData().OccupiedCells.Add(offsetCoords);
			}
		}
		return addedCube;
	}

	private void SetCube(Byte3 coords, Cube nc)
	{
		coords = this.StoreCube(coords, nc);
		this.cubeAdded(coords, nc);
	}

	/// <summary>
	/// Overwrites any entry already at that key; because allCubes is a HashSet, storing several
	/// cells of one cube still counts its CubeData once.
	/// </summary>
	private Byte3 StoreCube(Byte3 coords, Cube newcube)
	{
		uint key = Byte3.GridKey(coords.x, coords.y, coords.z);
		this.cubesByKey[key] = newcube;
		this.allCubes.Add(newcube.GetData());
		return coords;
	}

	public override void AddCubeWithoutEvents(Byte3 coords, CubeData ecc, GameObject cubeGO)
	{
		Cube addedCube = this.CreateCube(ref coords, ecc, cubeGO);
		this.StoreCube(coords, addedCube);
	}

	/// <summary>
	/// Only a root entry raises cubeRemoved; removing through one of a cube's extra cells
	/// unregisters the whole cube without an event.
	/// </summary>
	private void RemoveCube(Byte3 coords)
	{
		uint key = Byte3.GridKey(coords.x, coords.y, coords.z);
		Cube cube;
		if (!this.cubesByKey.TryGetValue(key, out cube))
		{
			return;
		}
		if (cube.IsRoot())
		{
			this.cubeRemoved(coords, cube);
		}
		this.UnregisterCube(cube);
	}

	public override void RemoveCubeWithoutEvents(Byte3 coords)
	{
		uint key = coords.GridKey();
		if (this.cubesByKey.ContainsKey(key))
		{
			Cube cubeToRemove = this.cubesByKey[key];
			this.UnregisterCube(cubeToRemove);
		}
	}

	/// <summary>
	/// Removes every key in OccupiedCells plus the GridPosition key, then empties OccupiedCells so
	/// a later CreateCube rebuilds the list.
	/// </summary>
	private void UnregisterCube(Cube cube)
	{
		this.allCubes.Remove(cube.GetData());
		for (int j = 0; j < cube.GetData().OccupiedCells.Count; j++)
		{
			this.cubesByKey.Remove(cube.GetData().OccupiedCells[j].GridKey());
		}
		cube.GetData().OccupiedCells.Clear();
		this.cubesByKey.Remove(cube.GetData().GridPosition.GridKey());
	}

	public override Cube GetCube(Byte3 cubeCoords)
	{
		return this.GetCube(cubeCoords.x, cubeCoords.y, cubeCoords.z);
	}

	public override Cube GetCube(Int3 cubeCoords)
	{
		return this.GetCube(cubeCoords.x, cubeCoords.y, cubeCoords.z);
	}

	/// <summary>
	/// The bounds check comes before the byte casts so they never wrap: x = -1 would otherwise
	/// become 255, and 300 would become 44.
	/// </summary>
	public Cube GetCube(int x, int y, int z)
	{
		if (!this.IsInBounds(x, y, z))
		{
			return null;
		}
		uint key = Byte3.GridKey((byte)x, (byte)y, (byte)z);
		if (this.cubesByKey.ContainsKey(key))
		{
			return this.cubesByKey[key];
		}
		return null;
	}

	/// <summary>
	/// Linear scan; because extra cells share the root's GameObject, the match can be a non-root
	/// entry.
	/// </summary>
	public Cube FindEntryByObject(GameObject cubeGO)
	{
		foreach (Cube item in this.cubesByKey.Values)
		{
			if (item.GetGameObject() != null && item.GetGameObject() == cubeGO)
			{
				return item;
			}
		}
		return null;
	}

	public override GameObject GetCubeObject(Byte3 cubeCoords)
	{
		return this.GetCubeObject(cubeCoords.x, cubeCoords.y, cubeCoords.z);
	}

	public override GameObject GetCubeObject(Int3 cubeCoords)
	{
		return this.GetCubeObject(cubeCoords.x, cubeCoords.y, cubeCoords.z);
	}

	public GameObject GetCubeObject(int x, int y, int z)
	{
		Cube cube = this.GetCube(x, y, z);
		if (cube != null)
		{
			return cube.GetGameObject();
		}
		return null;
	}

	public bool HasCube(Byte3 cubeCoords)
	{
		return this.GetCube(cubeCoords.x, cubeCoords.y, cubeCoords.z) != null;
	}

	public override bool HasCube(Int3 cubeCoords)
	{
		return this.GetCube(cubeCoords.x, cubeCoords.y, cubeCoords.z) != null;
	}

	public override bool IsInBounds(Int3 cubeCoords)
	{
		return this.IsInBounds(cubeCoords.x, cubeCoords.y, cubeCoords.z);
	}

	public bool IsInBounds(Byte3 cubeCoords)
	{
		return this.IsInBounds(cubeCoords.x, cubeCoords.y, cubeCoords.z);
	}

	public bool IsInBounds(int x, int y, int z)
	{
		return x >= 0 && y >= 0 && z >= 0 && (x < this.sizeX && y < this.sizeY && z < this.sizeZ);
	}

	/// <summary>
	/// Pushes the hit point out along the surface normal by radius times the player radius table
	/// value, then converts it to a voxel coordinate; a radius of 0 gives the cell holding the hit
	/// point.
	/// </summary>
	public override Int3 GetGridCellFromHit(RaycastHit initalHit, int radius)
	{
		Int3 adjacentIntegerCoords = VoxelMath.ToVoxelCoordinate(initalHit.point + initalHit.normal * (radius * TargetRadiiTable.RadiiByTarget[TargetType.Player].byte3MinusOne), TargetType.Player);
		return adjacentIntegerCoords;
	}

	/// <summary>
	/// Unlike SetCube, this stores one non-root entry at coords with no extra cells, and still
	/// raises cubeAdded.
	/// </summary>
	public void UpdateCube(Byte3 coords, CubeData ecs, GameObject cubeGO)
	{
		if (cubeGO == null)
		{
			this.RemoveCube(coords);
		}
		else
		{
			this.SetCube(coords, new Cube(cubeGO, ecs, coords, false));
		}
	}

	public HashSet<CubeData> GetSelectedCubes()
	{
		return this.selectedCubes;
	}

	public void SelectCube(CubeData ecc)
	{
		this.selectedCubes.Add(ecc);
	}

	public void DeselectCube(CubeData ecc)
	{
		this.selectedCubes.Remove(ecc);
	}

	/// <summary>
	/// Changes only the CubeData set, not the coordinate map, so a destroyed cube can still be
	/// found by GetCube but no longer counts in GetCubeCount.
	/// </summary>
	public override void SetCubeData(CubeData ecc)
	{
		if (ecc.IsDestroyed())
		{
			this.allCubes.Remove(ecc);
		}
		else
		{
			this.allCubes.Add(ecc);
		}
	}

	public override void Restore(CubeData ecc)
	{
		this.allCubes.Add(ecc);
	}

	public int GetCubeCount()
	{
		return this.allCubes.Count;
	}

	/// <summary>
	/// Selection and listeners are left as they are.
	/// </summary>
	public void DestroyAllCubes()
	{
		foreach (Cube n in this.cubesByKey.Values)
		{
			if (n.GetGameObject() != null)
			{
				UnityEngine.Object.Destroy(n.GetGameObject());
			}
		}
		this.ClearAll();
	}

	public override HashSet<CubeData> GetAllCubes()
	{
		return this.allCubes;
	}

	/// <summary>
	/// With recursive set, this floods across face neighbours. The start object goes into the list
	/// first so the flood never adds it again, and it is taken out at the end when includeStartCube
	/// is false.
	/// </summary>
	public List<GameObject> GetConnectedCubeObjects(Byte3 cubeCoords, bool recursive, bool includeStartCube)
	{
		List<GameObject> list = new List<GameObject>();
		GameObject cubeAtCoords = this.GetCubeObject(cubeCoords);
		if (cubeAtCoords != null)
		{
			list.Add(cubeAtCoords);
			if (recursive)
			{
				this.CollectNeighbourCubes(cubeCoords, ref list, includeStartCube);
			}
			if (!includeStartCube)
			{
				list.Remove(cubeAtCoords);
			}
		}
		return list;
	}

	/// <summary>
	/// Depth-first flood fill over the six face offsets; the Contains check stops revisits, so each
	/// object enters the list once.
	/// </summary>
	private void CollectNeighbourCubes(Byte3 cubeCoords, ref List<GameObject> neighbourCubes, bool includeStartCube)
	{
		for (int j = 0; j < CubeFaceExtensions2.GetSix(); j++)
		{
			Byte3 neighbourCubeCoords = cubeCoords + BoundsUtility.GetFaceOffset((CubeFace)j);
			GameObject go = this.GetCubeObject(neighbourCubeCoords);
			if (go != null && !neighbourCubes.Contains(go))
			{
				neighbourCubes.Add(go);
				this.CollectNeighbourCubes(neighbourCubeCoords, ref neighbourCubes, includeStartCube);
			}
		}
	}

	private void ClearAll()
	{
		this.cubesByKey.Clear();
		this.allCubes.Clear();
	}

	/// <summary>
	/// Emits one CubeInfo per root entry, with the rotation index read back from the GameObject's
	/// current transform rotation.
	/// </summary>
	public override MachineModel ToMachineModel()
	{
		CubeInfo blockData;
		MachineModel structure = new MachineModel();
		foreach (Cube cubeEntity in this.cubesByKey.Values)
		{
			if (cubeEntity.IsRoot())
			{
				CubeData ecc = cubeEntity.GetData();
				GameObject cube = cubeEntity.GetGameObject();
				blockData = new CubeInfo();
				blockData.TypeId = (uint)ecc.GetPersistentData().cubeType;
				blockData.GridLocation = cubeEntity.GetGridPosition();
				blockData.RotationIndex = (byte)CubeInfo.IndexFromRotation(cube.transform.rotation);
				structure.GetCubes().Add(blockData);
			}
		}
		return structure;
	}

	private static void IgnoreCubeAdded(Byte3 coords, Cube cube)
	{
	}

	private static void IgnoreCubeRemoved(Byte3 coords, Cube cube)
	{
	}

	private byte sizeX;

	private byte sizeY;

	private byte sizeZ;

	/// <summary>
	/// Every cell a cube covers maps here, so a cube can have several entries.
	/// </summary>
	private Dictionary<uint, Cube> cubesByKey = new Dictionary<uint, Cube>();

	private HashSet<CubeData> allCubes = new HashSet<CubeData>();

	private HashSet<CubeData> selectedCubes = new HashSet<CubeData>();

	private Action<Byte3, Cube> cubeAdded;

	private Action<Byte3, Cube> cubeRemoved;
}
