/*
 * The tech tree's linked nodes and the garage slots' cubes, through the mothership scene's own
 * buttons: a node that needs another grows in the tree beside it and opens when that one is
 * unlocked; the cubes of every garage slot's saved robot count in the cube selector from
 * the start.
 */
using System;
using System.Collections.Generic;
using GameServers;
using Mothership;
using UnityEngine;
using Xunit;

public class TechTreeAndSlotTests
{
    static readonly CubeTypeID Wheel = ShopTests.Wheel;
    static readonly CubeTypeID Laser = new CubeTypeID(2295832803);

    static T Find<T>(MothershipContext context, Predicate<T> match) where T : Component
    {
        return Array.Find(context.GetComponentsInChildren<T>(true), match);
    }

    /* The player with 100 in soft currency and a tech tree of two nodes: the wheel, a starting
       node, and the laser, which needs the wheel. */
    static void StartWithLinkedNodes()
    {
        UserStore user = ShopTests.Start();
        user.Set(PlayerServices.SoftCurrency, 100u);
        ShopServices.TechTree.Add(new object[] { Wheel.ID, 0, 1, 0, 1u, 0u, 0u, 40u, 0 });
        ShopServices.TechTree.Add(new object[] { Laser.ID, 0, 2, 0, 1u, 0u, 0u, 30u, 1, Wheel.ID });
    }

    /* The node linked from a starting node shows locked beside it, and unlockable once the
       starting node is unlocked through its button. */
    [Fact]
    public void ANodeThatNeedsAnotherIsPlacedAndOpensWhenThatOneIsUnlocked()
    {
        StartWithLinkedNodes();
        MothershipContext context;
        MothershipTests.LoadMothership(out context);
        MothershipTests.Click(context, GuiScreens.TechTree);
        ProgressionTests.RunUntil(() => ShopServerTests.NodeState(context, Wheel) == "Unlockable(Clone)" && ShopServerTests.NodeState(context, Laser) == "Locked(Clone)");

        UICamera.Notify(Find<TechTreeCubeButton>(context, button => button.type == Wheel).GetComponentInChildren<UIGenericButtonBroadcaster>().gameObject, "OnClick", null);

        ProgressionTests.RunUntil(() => ShopServerTests.NodeState(context, Wheel) == "Purchased(Clone)" && ShopServerTests.NodeState(context, Laser) == "Unlockable(Clone)");
    }

    /* The tech tree opened while it is still being built shows its loading screen until the
       tree stands, and then the tree alone. */
    [Fact]
    public void TheTechTreeOpenedWhileItIsBuiltDropsItsLoadingScreenOnceBuilt()
    {
        StartWithLinkedNodes();
        MothershipContext context;
        Func<bool> started;
        MothershipTests.LoadScene(out context, out started);
        MothershipTests.Click(context, GuiScreens.TechTree);
        Assert.NotNull(GameObject.Find("TechTreeLoading"));

        ProgressionTests.RunUntil(() => ShopServerTests.NodeState(context, Wheel) == "Unlockable(Clone)" && ShopServerTests.NodeState(context, Laser) == "Locked(Clone)");

        Assert.Null(GameObject.Find("TechTreeLoading"));
    }

    /* Slots holding 2, 4 and 6 cubes (2 and 4 of them standard cubes in the second and third)
       give the cube selector their standard cubes while the first slot's robot is the one loaded. */
    [Fact]
    public void TheCubesOfEverySlotsSavedRobotCountInTheCubeSelector()
    {
        UserStore user = MothershipTests.Start("Robot0", "Robot1", "Robot2");
        Dictionary<uint, uint> inventory = user.Table<uint, uint>(PlayerServices.Inventory);
        inventory.Clear();
        inventory[2295832801u] = 0u;
        inventory[Laser.ID] = 0u;
        inventory[CubeTypeID.StandardCubeID] = 0u;
        int[] cubeCounts = { 2, 4, 6 };
        for (int slot = 0; slot < cubeCounts.Length; slot++)
        {
            MachineModel model = new MachineModel();
            for (int i = 0; i < cubeCounts[slot]; i++)
            {
                model.GetCubes().Add(BattleTests.Cube(i == 0 ? 2295832801u : i == 1 ? Laser.ID : CubeTypeID.StandardCubeID, (byte)(1 + i)));
            }
            user.Table<uint, byte[]>(PlayerServices.Machines)[(uint)slot] = model.GetCompresesdRobotData();
        }
        MothershipContext context;
        MothershipTests.LoadMothership(out context);

        MothershipTests.Click(context, GuiScreens.CubeSelector);
        EngineHost.RunFrames(2);

        SelectorCubeButton standard = Find<SelectorCubeButton>(context, button => button.type == CubeTypeID.StandardCubeID);
        Assert.Equal("6", standard.numberOwnesLabel.text);
    }

    /* The starter robot's cubes lie in its slot alone, not in the spare inventory too, so the
       cube selector offers no spare laser beside the one the loaded robot holds. */
    [Fact]
    public void TheStarterRobotsCubesAreNotCountedTwice()
    {
        UserStore user = MothershipTests.Start("Robot0");
        PlayerServices.GiveStarterRobot(user);
        MothershipContext context;
        MothershipTests.LoadMothership(out context);

        MothershipTests.Click(context, GuiScreens.CubeSelector);
        EngineHost.RunFrames(2);
        UICamera.Notify(Find<UICubeCategoryButton>(context, button => button.cubeCategory == CubeCategory.Hardware && button.gameObject.activeInHierarchy).gameObject, "OnClick", null);
        EngineHost.RunFrames(2);

        Assert.Equal("0", Find<SelectorCubeButton>(context, button => button.type == Laser).numberOwnesLabel.text);
    }
}
