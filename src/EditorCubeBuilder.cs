/*
 * Places, removes and hides cubes in an editor grid and tells listeners when cubes are created,
 * destroyed or cleared. Placement runs checks on the hit cube's connection points, on the type's
 * placement face, and on grid bounds and blocking. When the bump position lies outside the grid,
 * every cube can first be shifted by an offset from GetSnappedSideNormal. Create builds the object
 * through the factory, wraps it in CubeData, registers it in the grid, marks it in the inventory
 * and raises the created event, and DetachCube undoes the grid and pool side. The injected
 * collaborators must be set before any placement or removal call, because none is checked for
 * null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

internal sealed class EditorCubeBuilder : ComponentBase2, CubeCollection
{
    /// <summary>
    /// Each event delegate starts as a static no-op, so it can be invoked without a null check. The
    /// private no-op cannot be passed to a Remove method, so it stays in the list.
    /// </summary>
    private Action<CubeData> onCubeCreated;
    private Action<CubeData> onCubeDestroyed;
    private Action onCubesCleared;
    private ChunkStorage worldGrid;
    private ICubeCatalog cubeCatalog;
    private IEditorCubeFactory cubeFactory;
    private GridPieceMover moveRecorder;
    private ICubeInventory cubeTally;
    private CubePowerTable unlockRules;
    private GameObjectPool cubePool;
    public EditorCubeBuilder()
    {
        onCubeCreated = NullOnCubeCreated;
        onCubeDestroyed = NullOnCubeDestroyed;
        onCubesCleared = NullOnCubesCleared;
    }
    /// <summary>
    /// Synchronized locks on this instance, so listener adds and removes from different threads do
    /// not lose each other's changes to the delegate.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddCubeCreatedListener(Action<CubeData> a)
    {
        onCubeCreated += a;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveCubeCreatedListener(Action<CubeData> a)
    {
        onCubeCreated -= a;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddCubeDestroyedListener(Action<CubeData> a)
    {
        onCubeDestroyed += a;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveCubeDestroyedListener(Action<CubeData> a)
    {
        onCubeDestroyed -= a;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddCubesClearedListener(Action a)
    {
        onCubesCleared += a;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveCubesClearedListener(Action a)
    {
        onCubesCleared -= a;
    }
    /// <summary>
    /// The injector fills these through the setters. Their getters are private, so only this class
    /// reads them, except CubePool, which is read from outside.
    /// </summary>
    [Svelto.IoC.Inject]
    internal ChunkStorage WorldGrid
    {
        private get
        {
            return worldGrid;
        }
        set
        {
            worldGrid = value;
        }
    }
    [Svelto.IoC.Inject]
    internal ICubeCatalog CubeCatalog
    {
        private get
        {
            return cubeCatalog;
        }
        set
        {
            cubeCatalog = value;
        }
    }
    [Svelto.IoC.Inject]
    internal IEditorCubeFactory CubeFactory
    {
        private get
        {
            return cubeFactory;
        }
        set
        {
            cubeFactory = value;
        }
    }
    [Svelto.IoC.Inject]
    internal GridPieceMover MoveRecorder
    {
        private get
        {
            return moveRecorder;
        }
        set
        {
            moveRecorder = value;
        }
    }
    [Svelto.IoC.Inject]
    internal ICubeInventory CubeTally
    {
        private get
        {
            return cubeTally;
        }
        set
        {
            cubeTally = value;
        }
    }
    [Svelto.IoC.Inject]
    internal CubePowerTable UnlockRules
    {
        private get
        {
            return unlockRules;
        }
        set
        {
            unlockRules = value;
        }
    }
    [Svelto.IoC.Inject]
    internal GameObjectPool CubePool
    {
        get
        {
            return cubePool;
        }
        private set
        {
            cubePool = value;
        }
    }
    public void OnDependenciesInjected()
    {
    }
    public bool CanPlaceCube(Int3 position, Int3 normal, Vector3 rayHitPosition, CubeTypeID cubeType, CubePlacementSource placementSource)
    {
        Int3 bumpedGridPosition;
        // Checks run cheapest-first and stop at the first failure. The fallback test only needs
        // the cell in bounds and unblocked, which IsValidPlacement also requires, so the fallback
        // decides the result whenever IsBumpTargetRange is false.
        return CanPlaceValidator(normal, rayHitPosition) &&
               IsCubeInGridBoundaries(cubeType, rayHitPosition) &&
               (IsValidPlacement(position, placementSource) || CanBeBumpedForward(position, out bumpedGridPosition, placementSource));
    }
    /// <summary>
    /// Same as CanPlaceCube, but without the connection-point check on the hit cube.
    /// </summary>
    public bool CanPlaceCubeAtCell(Int3 checkGridPosition, Vector3 rayHitPosition, CubeTypeID selectedCubeID, CubePlacementSource placementSource)
    {
        Int3 bumpedGridPosition;
        return IsCubeInGridBoundaries(selectedCubeID, rayHitPosition) &&
               (IsValidPlacement(checkGridPosition, placementSource) ||
                CanBeBumpedForward(checkGridPosition, out bumpedGridPosition, placementSource));
    }
    public bool CheckCanPickUpCube(RaycastHit raycast, CubeTypeID cubeTypeID)
    {
        // The -1 argument is passed through to the grid lookup as given. Only the bounds of the
        // resulting cell are tested, so cubeTypeID has no effect.
        var gridPosition = WorldGrid.PositionOfHitCube(raycast, -1);
        return WorldGrid.IsInBounds(gridPosition);
    }
    public GameObject PlaceCube(Int3 gridPosition, Int3 normal, Vector3 rayHitPosition, CubeTypeID cubeType, int rotation, CubePlacementSource placementSource)
    {
        if (IsCubeInGridBoundaries(cubeType, rayHitPosition))
        {
            if (IsValidPlacement(gridPosition, placementSource))
            {
                return Create(gridPosition, rayHitPosition, cubeType, rotation, TargetType.Player);
            }

            // Reached when the cell is usable but IsBumpTargetRange said no. Every cube may then
            // be shifted before the new one is made.
            Int3 bumpedGridPosition;
            if (CanBeBumpedForward(gridPosition, out bumpedGridPosition, placementSource))
            {
                var snappedSideNormal = GetSnappedSideNormal(bumpedGridPosition);
                // The shift only happens for a zero or upward normal. For a downward normal the
                // cube is created at the unshifted position.
                if (normal.y >= 0)
                {
                    MoveRecorder.MoveObjects(WorldGrid.GetAllCubes(), snappedSideNormal);
                    // The target cell is moved by the same offset as all existing cubes, so it
                    // keeps its place relative to them.
                    gridPosition += snappedSideNormal;
                }
                return Create(gridPosition, rayHitPosition, cubeType, rotation, TargetType.Player);
            }
        }
        return null;
    }
    private Int3 GetSnappedSideNormal(Int3 normal)
    {

        // For each axis this returns the offset that brings the coordinate back to the nearest
        // edge cell, or 0 if it is already inside. With a grid size of 10, x = -2 gives +2, and x
        // = 12 gives 10 - 13 = -3, landing on 9.
        var vector = Vector3.zero;
        var gridSize = WorldGrid.GridSize();

        if (normal.x < 0f)
        {
            vector.x = normal.x * -1f;
        }
        else if (normal.x >= gridSize.x)
        {
            vector.x = gridSize.x - (normal.x + 1);
        }

        if (normal.y < 0f)
        {
            vector.y = normal.y * -1f;
        }
        else if (normal.y >= gridSize.y)
        {
            vector.y = gridSize.y - (normal.y + 1);
        }

        if (normal.z < 0f)
        {
            vector.z = normal.z * -1f;
        }
        else if (normal.z >= gridSize.z)
        {
            vector.z = gridSize.z - (normal.z + 1);
        }
        return new Int3(vector);
    }
    /// <summary>
    /// Like PlaceCube, but the type and rotation come from the holder and the connection-point
    /// check runs first.
    /// </summary>
    public GameObject PlaceHeldCube(Int3 gridPosition, Int3 normal, Vector3 rayHitPosition, ICubeHolder cubeHolder, CubePlacementSource placementSource)
    {
        if (CanPlaceValidator(normal, rayHitPosition) && IsCubeInGridBoundaries(cubeHolder.selectedCubeID, rayHitPosition))
        {
            if (IsValidPlacement(gridPosition, placementSource))
            {
                return Create(gridPosition, rayHitPosition, cubeHolder.selectedCubeID, cubeHolder.currentRotation, TargetType.Player);
            }
            Int3 bumpedGridPosition;
            if (CanBeBumpedForward(gridPosition, out bumpedGridPosition, placementSource))
            {
                var snappedSideNormal = GetSnappedSideNormal(bumpedGridPosition);
                // Here the shift depends on whether a voxel object exists at the cell given by
                // normal, not on the normal's y sign.
                var hitCube = WorldGrid.GetVoxelObj(normal);
                if (hitCube != null)
                {
                    MoveRecorder.MoveObjects(WorldGrid.GetAllCubes(), snappedSideNormal);
                    gridPosition += snappedSideNormal;
                }
                return Create(gridPosition, rayHitPosition, cubeHolder.selectedCubeID, cubeHolder.currentRotation, TargetType.Player);
            }
        }
        return null;
    }
    public GameObject GetCubeAtHit(RaycastHit raycast)
    {
        var gridPosition = WorldGrid.PositionOfHitCube(raycast, -1);
        return WorldGrid.GetVoxelObj(gridPosition);
    }
    /// <summary>
    /// Returns the type to the inventory and then raises the destroyed event with the same
    /// CubeData.
    /// </summary>
    public void RemoveCube(CubeData cubeData)
    {
        var type = DetachCube(cubeData);
        CubeTally.Unlock(type);
        onCubeDestroyed(cubeData);
    }
    /// <summary>
    /// Same as RemoveCube, but no destroyed event is raised.
    /// </summary>
    public void RemoveCubeSilently(CubeData cubeData)
    {
        var type = DetachCube(cubeData);
        CubeTally.Unlock(type);
    }
    private CubeTypeID DetachCube(CubeData cubeData)
    {
        // The object must be looked up before the cell is cleared, because afterwards the grid no
        // longer holds it.
        var voxelObj = WorldGrid.GetVoxelObj(cubeData.gridPosition);
        WorldGrid.SetCube(cubeData.gridPosition, null, null);
        CubePool.Recycle(voxelObj);
        return cubeData.PersistentData().cubeType;
    }
    public void ClearAllCubes()
    {
        // The cubes are copied first because detaching changes the grid while the loop runs.
        // Unlike RemoveCube, nothing is returned to the inventory and no per-cube event fires.
        // Only a single cleared event is raised, even when the grid was already empty.
        var list = new List<CubeData>(WorldGrid.GetAllCubes());
        foreach (var cubeData in list)
        {
            DetachCube(cubeData);
        }
        onCubesCleared();
    }
    public void HideAllCubes()
    {
        // Deactivates each object but leaves it registered in the grid.
        var list = new List<CubeData>(WorldGrid.GetAllCubes());
        foreach (var cubeData in list)
        {
            var voxelObj = WorldGrid.GetVoxelObj(cubeData.gridPosition);
            voxelObj.SetActive(false);
        }
    }
    public void RemoveAllCubes()
    {
        // Goes through RemoveCube, so each cube is unlocked in the inventory and raises its own
        // destroyed event, but no cleared event follows.
        var list = new List<CubeData>(WorldGrid.GetAllCubes());
        foreach (var cubeData in list)
        {
            RemoveCube(cubeData);
        }
    }
    private bool IsCubeInGridBoundaries(CubeTypeID type, Vector3 hitPosition)
    {
        // Decides from the type's persistent cube data and the hit point, via IsPlacementFace. No
        // grid coordinates take part.
        var persistantCubeData = CubeCatalog.CubeTypeDataOf(type).cubeData;
        return CubeFaceExtensions.IsPlacementFace(persistantCubeData, hitPosition);
    }
    private bool CanPlaceValidator(Int3 checkPosition, Vector3 rayHitPosition)
    {
        // An empty cell, or a cube without a transform, allows placement.
        var cube = WorldGrid.GetCube(checkPosition);
        if (cube == null)
        {
            return true;
        }
        var cubeTransform = cube.View().transform;
        if (cubeTransform != null)
        {
            var rotation = CubeInfo.RotationFromIndex(cube.Data().rotationIndex);
            // Converts the offset from the hit cube's cell to checkPosition into the cube's own
            // unrotated frame, so the connection-point test can compare it with the type's data.
            var hitLocalPos = Quaternion.Inverse(rotation) * (checkPosition - new Int3(cube.GridPosition())).ToVector3();
            return CubeFaceExtensions.HasConnectionPoint(cube.Data().PersistentData(), cubeTransform.rotation, rayHitPosition, hitLocalPos);
        }
        return true;
    }
    private void PickUp(RaycastHit raycast, ref GameObject model)
    {
        // Hands the object at the hit cell back through the ref parameter. If the cell is empty,
        // it receives whatever GetVoxelObj returns there.
        var gridPosition = WorldGrid.PositionOfHitCube(raycast, -1);
        model = WorldGrid.GetVoxelObj(gridPosition);
    }
    private bool IsValidPlacement(Int3 gridPosition, CubePlacementSource placementSource)
    {
        if (WorldGrid.IsInBounds(gridPosition))
        {
            var flag = !WorldGrid.IsBlocked(gridPosition);
            if (flag)
            {
                // Even a free cell in bounds counts as valid only when the placement source
                // reports it is in bump target range.
                return placementSource.IsBumpTargetRange();
            }
        }
        return false;
    }
    private bool CanBeBumpedForward(Int3 gridPosition, out Int3 bumpedGridPosition, CubePlacementSource placementSource)
    {
        // The out value is assigned first so it has a value on the false path.
        bumpedGridPosition = new Int3();
        if (WorldGrid.IsInBounds(gridPosition) && !WorldGrid.IsBlocked(gridPosition))
        {
            // The bump position comes from the placement source, not from gridPosition, and it may
            // lie outside the grid.
            bumpedGridPosition = placementSource.BumpPosition();
            return true;
        }
        return false;
    }
    private Quaternion GetRotationFromNormal(Vector3 normal)
    {
        var up = Vector3.up;
        // A normal within 60 degrees of straight up or down would be nearly parallel to the look
        // direction and give an unstable rotation, so forward is used instead. For (0,1,0) this
        // gives LookRotation(forward, up), the identity. For (1,0,0) it gives LookRotation(up,
        // right).
        if (Mathf.Abs(Vector3.Dot(normal, up)) > 0.5f)
        {
            up = Vector3.forward;
        }
        return Quaternion.LookRotation(up, normal);
    }
    private GameObject Create(Int3 gridPosition, Vector3 normal, CubeTypeID type, int rotation, TargetType team)
    {
        // Types the unlock rules do not allow produce no object, and the caller gets null.
        if (UnlockRules.IsCubeAllowed(type))
        {
            var rotationFromNormal = GetRotationFromNormal(normal);
            return Create((Byte3)gridPosition, type, rotation, rotationFromNormal, team);
        }
        return null;
    }
    private GameObject Create(Byte3 gridPosition, CubeTypeID type, int rotation, Quaternion direction, TargetType team)
    {
        var gameObject = CubeFactory.BuildStaticCube(type, VoxelMath.ToWorldPosition(gridPosition, team), direction, team);
        // Spins the cube by rotation degrees about its own up axis after the direction from the
        // factory has been applied.
        gameObject.transform.RotateAround(gameObject.transform.position, gameObject.transform.up, rotation);
        var connection = new CubeConnection();
        // The rotation index is read from the final transform, so it includes both the direction
        // and the extra spin. It must come after RotateAround.
        var cubeModel = new CubeData(gameObject.GetComponent<CubeInstance>(), connection, CubeCatalog.CubeTypeDataOf(type).cubeData, gridPosition, CubeInfo.IndexFromRotation(gameObject.transform.rotation));
        // The connection is created before the model and initialised after it, because each refers
        // to the other.
        connection.InitializeCubeLogic(cubeModel);
        connection.isBumpedCube = false;
        // A new cube starts at full power, taken from the unlock rules for its type.
        cubeModel.power = cubeModel.maxPower = UnlockRules.PowerOf(type);
        WorldGrid.SetCube(gridPosition, cubeModel, gameObject);
        CubeTally.MarkDamaged(type);
        onCubeCreated(cubeModel);
        var value = CubeCatalog.CubeTypeDataOf(type);
        AnalyticsEvents.LogNamedEvent(value.name);
        return gameObject;
    }
    public void RemoveInvalidCubes(MachineModel model)
    {
        // The count is read again on each pass because removal shortens the list.
        for (var i = 0; i < model.GetCubes().GetCount(); i++)
        {
            var cubeInfo = model.GetCubes()[i];
            if (!UnlockRules.IsCubeAllowed((CubeTypeID)cubeInfo.typeId) || !CubeCatalog.IsCubeValid((CubeTypeID)cubeInfo.typeId))
            {
                // The index is stepped back after removing an entry, so the element that moves
                // into slot i is checked on the next pass.
                model.GetCubes().RemoveAt(i--);
            }
        }
    }
    /// <summary>
    /// A static no-op used as the starting handler, so raising the event never needs a null check.
    /// </summary>
    private static void NullOnCubeCreated(CubeData a)
    {
    }
    private static void NullOnCubeDestroyed(CubeData a)
    {
    }
    private static void NullOnCubesCleared()
    {
    }
}
