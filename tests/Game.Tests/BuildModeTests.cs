/*
 * The build-mode jobs: picking a cube type in the cube selector, placing, removing and moving
 * cubes with the build-mode mouse input, and saving the robot and loading it back into the
 * garage. Each test loads the mothership scene as the login loads it, answers as the PlayerIO
 * server stand-in (the player's inventory and the level table) and runs the engine's frames; the
 * player acts through the scene's views and the build-mode input. Then the rules the jobs rest on: a cube can't go where another stands, a cube joined to
 * nothing, the CPU limit, a robot without a weapon.
 */
using System.Collections.Generic;
using System.Reflection;
using ABTesting;
using GameServers;
using Svelto.IoC;
using UnityEngine;
using Xunit;

public class BuildModeTests
{
    internal const uint StandardCube = 2295832800u;
    internal const uint PilotSeat = 2295832801u;
    const uint LaserCannon = 2295832803u;
    const uint PlasmaLauncher = 2295832804u;

    /* The player's saved data with some cubes of each type and the level table (10 CPU at level 0),
       and the mothership scene loaded as the login loads it, run until its boot sequence has ended. */
    internal static IContainer Mothership(out UserStore user)
    {
        user = ProgressionTests.Start();
        ProgressionTests.LevelTable();
        ABTestHelper.SetTestInfo(new TestInfo { ActiveTestName = string.Empty, TestGroup = 1 });
        Dictionary<uint, uint> inventory = user.Table<uint, uint>(PlayerServices.Inventory);
        inventory[StandardCube] = 20u;
        inventory[PilotSeat] = 2u;
        inventory[LaserCannon] = 2u;
        inventory[PlasmaLauncher] = 2u;
        SceneTable.Register();
        EngineHost.LoadScene(LoadingSequence.LevelSceneName);
        EngineHost.Frame();
        MothershipContext context = Object.FindObjectOfType<MothershipContext>();
        MainLevel level = (MainLevel)typeof(UnityContext<MainLevel>)
            .GetField("compositionRoot", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(context);
        IContainer container = level.container;
        bool started = false;
        container.Build<FrameworkStartup>().RegisterStartupCallback(() => started = true);
        ProgressionTests.RunUntil(() => started);
        return container;
    }

    /* Build mode up, with the garage camera looking down at the grid from the front. */
    internal static EditModeInput EnterBuildMode(IContainer container)
    {
        Transform camera = Camera.main.transform;
        camera.position = new Vector3(1f, 3f, -4f);
        camera.LookAt(new Vector3(1f, 0f, 1f));
        container.Build<GuiScreenController>().HandleGuiInput(GuiScreens.BuildMode, GuiInputType.Show);
        Assert.Equal(GuiScreens.BuildMode, container.Build<GuiScreenController>().GetCurrentScreen());
        EngineHost.Frame();
        return container.Build<EditModeInput>();
    }

    /* Where the player clicks to hit a point of the world. */
    static Vector2 ScreenPoint(Vector3 world)
    {
        Vector3 viewport = Camera.main.WorldToViewportPoint(world);
        return new Vector2(viewport.x * Screen.width, viewport.y * Screen.height);
    }

    /* The centre of a cube's face, in the world. */
    internal static Vector3 Face(int x, int y, int z, Vector3 side)
    {
        float size = TargetRadiiTable.RadiiByTarget[TargetType.Player].unitSizeInVector3Space;
        return VoxelMath.ToWorldPosition(new Int3(x, y, z), TargetType.Player) + side * (size * 0.5f);
    }

    static void Click(EditModeInput input, MouseButton button, Vector3 world)
    {
        input.OnMouseDetection(new InputMouseData(button, MouseButtonState.CLICK, ScreenPoint(world)));
    }

    /* Selects a cube type as a click on its cube selector button does, and clicks a point. */
    internal static void Place(IContainer container, EditModeInput input, uint type, Vector3 world)
    {
        container.Build<ICubeHolder>().selectedCubeID = type;
        Click(input, MouseButton.LEFT, world);
    }

    internal static CubeTypeID TypeAt(ChunkStorage grid, int x, int y, int z)
    {
        Cube cube = grid.GetCube(new Int3(x, y, z));
        return cube == null ? new CubeTypeID(0u) : cube.GetData().GetPersistentData().cubeType;
    }

    /* A seat on the grid floor, a cannon on its right and a cube on the seat. */
    static void BuildRobot(IContainer container, EditModeInput input)
    {
        Place(container, input, PilotSeat, Face(1, -1, 1, Vector3.up));
        Place(container, input, LaserCannon, Face(1, 0, 1, Vector3.right));
        Place(container, input, StandardCube, Face(1, 0, 1, Vector3.up));
    }

    [Fact]
    public void AClickOnACubeInTheSelectorPicksItsTypeAndEntersBuildMode()
    {
        UserStore user;
        IContainer container = Mothership(out user);
        PlayerPrefs.SetInt(StringResolver.ResolveString(85313750), 1);
        GuiScreenController screens = container.Build<GuiScreenController>();
        MothershipContext context = Object.FindObjectOfType<MothershipContext>();
        foreach (UIDisplayScreenListener listener in context.GetComponentsInChildren<UIDisplayScreenListener>(true))
        {
            if (listener.screenToDisplay == GuiScreens.CubeSelector)
            {
                listener.Listen(ButtonType.Confirm);
            }
        }
        CubeSelector selector = context.GetComponentInChildren<CubeSelector>(true);
        Assert.True(selector.IsActive());
        EngineHost.Frame();

        foreach (UICubeCategoryButton category in selector.GetComponentsInChildren<UICubeCategoryButton>())
        {
            if (category.cubeCategory == CubeCategory.Hardware)
            {
                category.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                Assert.True(category.GetComponent<CubeTypeSelectorButton>().AnimationContainer.animation.isPlaying);
            }
        }
        SetCurrentCubeTypeCommand laserCannon = null;
        foreach (SetCurrentCubeTypeCommand command in selector.GetComponentsInChildren<SetCurrentCubeTypeCommand>())
        {
            if (command.cube == new CubeTypeID(LaserCannon))
            {
                laserCannon = command;
            }
        }
        Assert.NotNull(laserCannon);
        laserCannon.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);

        Assert.Equal(new CubeTypeID(LaserCannon), container.Build<ICubeHolder>().selectedCubeID);
        Assert.Equal(GuiScreens.BuildMode, screens.GetCurrentScreen());
    }

    [Fact]
    public void BuildModeClicksPlaceTwoCubesAndRemoveOne()
    {
        UserStore user;
        IContainer container = Mothership(out user);
        EditModeInput input = EnterBuildMode(container);
        ChunkStorage grid = container.Build<ChunkStorage>();
        ICubeInventory inventory = container.Build<ICubeInventory>();

        Place(container, input, PilotSeat, Face(1, -1, 1, Vector3.up));
        Place(container, input, StandardCube, Face(1, 0, 1, Vector3.up));

        Assert.Equal(new CubeTypeID(PilotSeat), TypeAt(grid, 1, 0, 1));
        Assert.Equal(new CubeTypeID(StandardCube), TypeAt(grid, 1, 1, 1));
        Assert.Equal(2, grid.GetAllCubes().Count);
        Assert.Equal(33, grid.GetDimensions().y);
        Assert.Equal(19u, inventory.GetCubeCount(new CubeTypeID(StandardCube)));

        Click(input, MouseButton.RIGHT, Face(1, 1, 1, Vector3.up));

        Assert.Null(grid.GetCube(new Int3(1, 1, 1)));
        Assert.Single(grid.GetAllCubes());
        Assert.Equal(20u, inventory.GetCubeCount(new CubeTypeID(StandardCube)));
    }

    [Fact]
    public void TheSavedRobotComesBackWhenTheGarageLoadsItsSlot()
    {
        UserStore user;
        IContainer container = Mothership(out user);
        EditModeInput input = EnterBuildMode(container);
        ChunkStorage grid = container.Build<ChunkStorage>();
        BuildRobot(container, input);
        Assert.True(container.Build<BuildModeGuard>().IsBuildModeValid());

        bool saved = false;
        container.Build<SaveController>().StartSave(() => saved = true);
        ProgressionTests.RunUntil(() => saved);

        MachineModel kept = new MachineModel(user.Table<uint, byte[]>("machines")[0u]);
        Assert.Equal(3, kept.GetCubes().GetCount());

        container.Build<CubeCollection>().ClearAllCubes();
        Assert.Empty(grid.GetAllCubes());
        bool loaded = false;
        container.Build<GarageMachineLoader>().LoadSlot(0u, true, () => loaded = true);
        ProgressionTests.RunUntil(() => loaded);

        Assert.Equal(3, grid.GetAllCubes().Count);
        Assert.Equal(new CubeTypeID(PilotSeat), TypeAt(grid, 1, 0, 1));
        Assert.Equal(new CubeTypeID(LaserCannon), TypeAt(grid, 2, 0, 1));
        Assert.Equal(new CubeTypeID(StandardCube), TypeAt(grid, 1, 1, 1));
    }

    [Fact]
    public void ACubeCannotGoWhereAnotherStands()
    {
        UserStore user;
        IContainer container = Mothership(out user);
        EditModeInput input = EnterBuildMode(container);
        BuildRobot(container, input);
        CubeCollection cubes = container.Build<CubeCollection>();
        AgentMovementState editor = container.Build<AgentMovementState>();
        Int3 occupied = new Int3(1, 1, 1);
        editor.UpdateDestination(occupied);

        Assert.False(cubes.CanPlaceCube(occupied, new Int3(1, 0, 1), Vector3.up, new CubeTypeID(StandardCube), editor));
        Assert.Null(cubes.PlaceCube(occupied, new Int3(1, 0, 1), Vector3.up, new CubeTypeID(StandardCube), 0, editor));
        Assert.Equal(new CubeTypeID(StandardCube), TypeAt(container.Build<ChunkStorage>(), 1, 1, 1));
        Assert.Equal(3, container.Build<ChunkStorage>().GetAllCubes().Count);
    }

    [Fact]
    public void ACubeJoinedToNothingIsDetachedAndBlocksBuildMode()
    {
        UserStore user;
        IContainer container = Mothership(out user);
        EditModeInput input = EnterBuildMode(container);
        BuildRobot(container, input);
        Place(container, input, StandardCube, Face(4, -1, 1, Vector3.up));

        DetachedCubeFinder detached = container.Build<DetachedCubeFinder>();
        Assert.Single(detached.GetDetachedCubes());
        Assert.Equal(new Byte3(4, 0, 1), detached.GetDetachedCubes()[0].gridPosition);
        Assert.False(container.Build<BuildModeGuard>().IsBuildModeValid());

        Click(input, MouseButton.RIGHT, Face(4, 0, 1, Vector3.up));

        Assert.Empty(detached.GetDetachedCubes());
        Assert.True(container.Build<BuildModeGuard>().IsBuildModeValid());
    }

    [Fact]
    public void ACubeThatWouldExceedTheCpuIsRefused()
    {
        UserStore user;
        IContainer container = Mothership(out user);
        EditModeInput input = EnterBuildMode(container);
        ChunkStorage grid = container.Build<ChunkStorage>();
        bool refused = false;
        container.Build<CubePlacementController>().AddNotReadyListener(() => refused = true);
        BuildRobot(container, input);

        // seat 1, cannon 5 and cube 1 use 7 of the 10 CPU; a plasma launcher (6) does not fit
        Place(container, input, PlasmaLauncher, Face(1, 0, 1, Vector3.back));

        Assert.True(refused);
        Assert.Null(grid.GetCube(new Int3(1, 0, 0)));

        Place(container, input, StandardCube, Face(1, 0, 1, Vector3.back));

        Assert.Equal(new CubeTypeID(StandardCube), TypeAt(grid, 1, 0, 0));
    }

    [Fact]
    public void ARobotWithoutAWeaponCannotLeaveBuildMode()
    {
        UserStore user;
        IContainer container = Mothership(out user);
        EditModeInput input = EnterBuildMode(container);
        BuildModeGuard guard = container.Build<BuildModeGuard>();
        Place(container, input, PilotSeat, Face(1, -1, 1, Vector3.up));
        Place(container, input, StandardCube, Face(1, 0, 1, Vector3.up));

        Assert.False(guard.IsBuildModeValid());

        Place(container, input, LaserCannon, Face(1, 0, 1, Vector3.right));

        Assert.True(guard.IsBuildModeValid());
        Assert.Equal(WeaponCategory.LaserCannon, container.Build<GunTypeValidator>().GetSelectedPrimaryWeaponCategory());
    }
}
