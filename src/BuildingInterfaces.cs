/*
 * Contracts for building robots from cubes: a cube collection that places, spawns, removes and
 * clears cubes on a grid and notifies listeners of each change, a holder of the selected cube and
 * its rotation, an editor cube factory, placement data, cube categories and faces, fabric parts
 * arranged as a parent-child tree, and small modifier and fire records.
 */
using System;
using UnityEngine;

internal interface CubeCollection
{
    void AddCubeCreatedListener(Action<CubeData> listener);
    void RemoveCubeCreatedListener(Action<CubeData> listener);
    void AddCubeDestroyedListener(Action<CubeData> listener);
    void RemoveCubeDestroyedListener(Action<CubeData> listener);
    void AddCubesClearedListener(Action listener);
    void RemoveCubesClearedListener(Action listener);
    /// <summary>
    /// CanPlaceCube and CanPlaceCubeAtCell take an explicit grid location, the latter without the
    /// direction; CheckCanPickUpCube works from a raycast hit.
    /// </summary>
    bool CanPlaceCube(Int3 gridLocation, Int3 direction, Vector3 position, CubeTypeID type, CubePlacementSource source);
    bool CanPlaceCubeAtCell(Int3 gridLocation, Vector3 position, CubeTypeID type, CubePlacementSource source);
    bool CheckCanPickUpCube(RaycastHit hit, CubeTypeID type);
    /// <summary>
    /// Returns the created GameObject; PlaceCube takes type and rotation directly, PlaceHeldCube
    /// takes an ICubeHolder, which exposes a selected type and rotation, in their place.
    /// </summary>
    GameObject PlaceCube(Int3 gridLocation, Int3 direction, Vector3 position, CubeTypeID type, int rotation, CubePlacementSource source);
    GameObject PlaceHeldCube(Int3 gridLocation, Int3 direction, Vector3 position, ICubeHolder cubeHolder, CubePlacementSource source);
    GameObject GetCubeAtHit(RaycastHit hit);
    void RemoveCube(CubeData cube);
    void RemoveCubeSilently(CubeData cube);
    void ClearAllCubes();
    void HideAllCubes();
    void RemoveAllCubes();
    void RemoveInvalidCubes(MachineModel model);
}

public interface ICubeHolder
{
    event Action<CubeTypeID> OnCubeSelectedChanged;
    CubeTypeID selectedCubeID { get; set; }
    int currentRotation { get; set; }
}

public interface IEditorCubeFactory : ICubeFactory
{
    GameObject BuildStaticCube(CubeTypeID type, Vector3 position, Quaternion rotation, TargetType targetType);
    GameObject BuildDummyCube(CubeTypeID type, bool visible);
}

public struct CubePlacedData
{
    public Byte3 gridLocation;
    public Quaternion rotation;
}

public enum CubeCategory
{
    None,
    Chassis,
    Driving,
    Special,
    Hardware,
    Cosmetic,
}

public enum CubeFace
{
    Up,
    Down,
    Front,
    Back,
    Right,
    Left,
    Other,
}

internal interface IFabricPart
{
    float GetRadius();
    double GetWeight();
    Bounds GetBounds();
    IFabricPart GetRoot();
    void CopyFrom(IFabricPart other);
    bool IsLocked();
    bool IsEnabled();
    System.Collections.Generic.List<FabricChild> GetChildren();
    IFabricPart GetParent();
    IFabricPart GetOwner();
    void Reset();
    void Clear();
    IFabricPart Attach(IFabricPart part);
    IFabricPart Detach(IFabricPart part);
    bool HasChildren();
    void SetVisible(bool visible);
}

internal interface IFunctionalsToggle
{
    void SetFunctionalsEnabled(bool enabled);
}

internal interface IUpgradeable
{
    void Upgrade(float amount);
}

internal interface IRadiusProvider
{
    float GetRadiusMultiplier();
}

internal interface ShieldComponent
{
    bool isEnemy { get; }
    void EnableShield(bool enable);
}

internal struct TypeModifier
{
    public ModifierKind typeQualifier;
    public int rank;
}

internal struct FireRequest
{
    public int SlotId;
    public Byte3 Location;
    public int Amount;
    public bool IsLocked;

    // The names the weapons and healing give the same four values: the target, the cube's cell,
    // the amount (health left, or healing) and whether the cube is spared.
    public int targetId { get { return SlotId; } set { SlotId = value; } }
    public int playerId { get { return SlotId; } set { SlotId = value; } }
    public int towerIndex { get { return SlotId; } set { SlotId = value; } }
    public Byte3 gridPosition { get { return Location; } set { Location = value; } }
    public Byte3 cubeId { get { return Location; } set { Location = value; } }
    public Byte3 gridLocation { get { return Location; } set { Location = value; } }
    public int amount { get { return Amount; } set { Amount = value; } }
    public int tickDuration { get { return Amount; } set { Amount = value; } }
    public int damage { get { return Amount; } set { Amount = value; } }
}
