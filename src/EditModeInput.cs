/*
 * The build-mode input: while the build-mode screen is up, a left click puts the selected cube on
 * the cell in front of the cube face under the cursor (or on the grid floor where the cursor
 * meets no cube), a right click takes the cube under the cursor off, and the ghost cube shows
 * where a click would put the cube. The cube under the cursor is found by walking the cells along
 * the camera ray (CubeRaycaster), in the frame of the robot, which stands at the origin. Editing
 * input turns the selected cube a quarter round (ROTATE_CUBE) and moves the whole robot a cell
 * along an axis (NUDGE_ROBOT_X, _Y, _Z). Every placement goes through the placement rules first
 * and is checked against the editor's state, which is brought up to date before each action.
 */
using Mothership;
using Svelto.IoC;
using UnityEngine;

internal sealed class EditModeInput : IInputEditingHandler, IHandleMouse, IInjectable
{
    const float Range = 50f;

    readonly CubeRaycaster.RaycastQuery query = new CubeRaycaster.RaycastQuery();
    Rigidbody robotFrame;
    GhostCube ghost;
    bool inventoryLoaded;

    [Inject]
    internal ChunkStorage Grid { private get; set; }

    [Inject]
    internal CubeCollection Cubes { private get; set; }

    [Inject]
    internal CubePlacementController PlacementRules { private get; set; }

    [Inject]
    internal ICubeHolder CubeHolder { private get; set; }

    [Inject]
    internal ICubeInventory Inventory { private get; set; }

    [Inject]
    internal AgentMovementState EditorState { private get; set; }

    [Inject]
    internal FrameScheduler MachineBuilder { private get; set; }

    [Inject]
    internal GridPieceMover RobotMover { private get; set; }

    [Inject]
    internal IEditorCubeFactory CubeFactory { private get; set; }

    [Inject]
    internal AnswerDispatcher GhostListeners { private get; set; }

    [Inject]
    internal GuiScreenController Screens { private get; set; }

    struct Target
    {
        public Int3 cell;
        public Int3 hitCell;
        public Int3 face;
    }

    public void OnDependenciesInjected()
    {
        Inventory.OnSaved(() => inventoryLoaded = true);
    }

    bool InBuildMode()
    {
        return Screens.GetCurrentScreen() == GuiScreens.BuildMode;
    }

    public void OnMouseDetection(InputMouseData data)
    {
        Target target;
        if (!InBuildMode() || !FindTarget(data.pos, out target))
        {
            if (ghost != null)
            {
                ghost.Hide();
            }
            return;
        }
        UpdateEditorState(target.cell);
        CubeTypeID type = CubeHolder.selectedCubeID;
        bool canPlace = Cubes.CanPlaceCube(target.cell, target.hitCell, target.face.ToVector3(), type, EditorState);
        ShowGhost(type, target.cell, canPlace);
        if (data.state != MouseButtonState.CLICK)
        {
            return;
        }
        if (data.button == MouseButton.LEFT)
        {
            if (canPlace && PlacementRules.TryPlaceCube(type, EditorState))
            {
                Cubes.PlaceHeldCube(target.cell, target.hitCell, target.face.ToVector3(), CubeHolder, EditorState);
            }
        }
        else if (data.button == MouseButton.RIGHT)
        {
            Cube cube = Grid.GetCube(target.hitCell);
            if (cube != null)
            {
                Cubes.RemoveCube(cube.GetData());
            }
        }
    }

    public void HandleEditingInput(InputEditingData inputData)
    {
        if (!InBuildMode())
        {
            return;
        }
        if (inputData[EditingInputAxis.ROTATE_CUBE] > 0f)
        {
            CubeHolder.currentRotation = (CubeHolder.currentRotation + 90) % 360;
        }
        Nudge(new Int3(System.Math.Sign(inputData[EditingInputAxis.NUDGE_ROBOT_X]), 0, 0));
        Nudge(new Int3(0, System.Math.Sign(inputData[EditingInputAxis.NUDGE_ROBOT_Y]), 0));
        Nudge(new Int3(0, 0, System.Math.Sign(inputData[EditingInputAxis.NUDGE_ROBOT_Z])));
    }

    void Nudge(Int3 offset)
    {
        if (offset != Int3.zero && RobotMover.CanMoveObjects(Grid.GetAllCubes(), offset))
        {
            RobotMover.MoveObjects(Grid.GetAllCubes(), offset);
        }
    }

    void UpdateEditorState(Int3 cell)
    {
        EditorState.SetState(false, MachineBuilder.IsRebuilding() || !inventoryLoaded, false);
        EditorState.SetFlags(true, Grid.IsInBounds(cell), Grid.HasCube(cell));
        EditorState.UpdateDestination(cell);
    }

    bool FindTarget(Vector2 screenPoint, out Target target)
    {
        target = new Target();
        Camera camera = Camera.main;
        if (camera == null)
        {
            return false;
        }
        Ray ray = camera.ScreenPointToRay(screenPoint);
        if (robotFrame == null)
        {
            robotFrame = new GameObject().AddComponent<Rigidbody>();
            robotFrame.isKinematic = true;
        }
        query.Configure(ray.origin, robotFrame, ray.origin, ray.direction, Range, Grid, TargetType.Player, null);
        CubeRaycaster.RaycastResult result = default(CubeRaycaster.RaycastResult);
        if (CubeRaycaster.TryRaycastCube(query, ref result))
        {
            target.hitCell = new Int3(result.hitCell);
            target.face = EntryFace(VoxelMath.ToVoxelScale(ray.origin, TargetType.Player), ray.direction, target.hitCell);
            target.cell = target.hitCell + target.face;
            return true;
        }
        float distance;
        if (new Plane(Vector3.up, Vector3.zero).Raycast(ray, out distance) && distance <= Range)
        {
            target.cell = VoxelMath.ToVoxelCoordinate(ray.GetPoint(distance) + Vector3.up * TargetRadiiTable.RadiiByTarget[TargetType.Player].byte3MinusOne, TargetType.Player);
            target.face = new Int3(0, 1, 0);
            target.hitCell = target.cell - target.face;
            return true;
        }
        return false;
    }

    static Int3 EntryFace(Vector3 origin, Vector3 direction, Int3 cell)
    {
        Vector3 min = cell.ToVector3();
        int axis = 1;
        float entry = float.MinValue;
        for (int i = 0; i < 3; i++)
        {
            if (Mathf.Abs(direction[i]) > 1E-05f)
            {
                float t = Mathf.Min((min[i] - origin[i]) / direction[i], (min[i] + 1f - origin[i]) / direction[i]);
                if (t > entry)
                {
                    entry = t;
                    axis = i;
                }
            }
        }
        int side = direction[axis] > 0f ? -1 : 1;
        return new Int3(axis == 0 ? side : 0, axis == 1 ? side : 0, axis == 2 ? side : 0);
    }

    void ShowGhost(CubeTypeID type, Int3 cell, bool canPlace)
    {
        if (ghost == null || ghost.cubeType != type)
        {
            if (ghost != null)
            {
                Object.Destroy(ghost.gameObject);
            }
            GameObject preview = CubeFactory.BuildDummyCube(type, true);
            preview.AddComponent<GhostCubeColorUpdater>();
            ghost = preview.AddComponent<GhostCube>();
            ghost.cubeType = type;
            GhostListeners.NotifyGhostCube(ghost);
        }
        ghost.Show(cell, Quaternion.AngleAxis(CubeHolder.currentRotation, Vector3.up), canPlace);
    }
}
