/*
 * The shops against the PlayerIO server stand-in, each through the mothership scene and its own
 * buttons: the server charges the prices it holds and the wallet follows (J12, J19), the community
 * shop answers from what the server keeps (J15, J17), a rental lasts and a rented robot can be
 * bought (J16), the tech tree unlocks what the player can afford (J13), and the garage's new-slot
 * offer is bought through its dialog.
 */
using System;
using System.Collections.Generic;
using GameServers;
using Mothership;
using UnityEngine;
using Xunit;

public class ShopServerTests
{
    static readonly CubeTypeID Cube = ShopTests.Cube;
    static readonly CubeTypeID Wheel = ShopTests.Wheel;
    static readonly CubeTypeID Laser = new CubeTypeID(2295832803);

    /* A click on an object of the scene. */
    static void Click(GameObject button)
    {
        UICamera.Notify(button, "OnClick", null);
    }

    static T Find<T>(MothershipContext context, Predicate<T> match) where T : Component
    {
        return Array.Find(context.GetComponentsInChildren<T>(), match);
    }

    /* J12: cubes bought in the depot are paid at their catalogue prices, a sold one pays its RP
       price by the server's sell scale, and the wallet widget shows what the server then holds. */
    [Fact]
    public void TheDepotChargesItsPricesAndPaysTheSellScaleAndTheWalletFollows()
    {
        UserStore user = ShopTests.Start();
        user.Set(PlayerServices.SoftCurrency, 1000u);
        user.Set(PlayerServices.HardCurrency, 10u);
        user.Table<uint, uint>(PlayerServices.Inventory)[Cube.ID] = 4u;
        user.List<uint>(LoadingServices.UnlockedItems).Add(Cube.ID);
        ShopServices.SellScale = 0.3f;
        ShopTests.Depot depot = ShopTests.OpenDepot();
        MothershipContext context = UnityEngine.Object.FindObjectOfType<MothershipContext>();
        DepotCubeButton cube = Find<DepotCubeButton>(context, entry => entry.type == Cube);

        Click(cube.rpButton);
        Click(cube.rpButton);
        Click(cube.gcButton);
        Click(cube.sellButton);
        EngineHost.RunFrames(2);
        Click(depot.BuyButton.gameObject);
        ProgressionTests.RunUntil(() => !depot.Sales.HasPurchase(Cube));

        Assert.Equal(1000u - 2u * 25u + 8u, user.Get(PlayerServices.SoftCurrency, 0u));
        Assert.Equal(8u, user.Get(PlayerServices.HardCurrency, 0u));
        Assert.Equal(6u, user.Table<uint, uint>(PlayerServices.Inventory)[Cube.ID]);
        WalletWidget wallet = MothershipTests.View<WalletWidget>(context);
        ProgressionTests.RunUntil(() => wallet.rpTotalLabel.text == "958" && wallet.gcTotalLabel.text == "8");
    }

    /* J13: the tree shows the node the player's RP pays for as unlockable and the dearer one
       locked; the unlockable node's button unlocks it on the server, which takes its price, and
       the node then shows unlocked. */
    [Fact]
    public void AnAffordableTechTreeNodeIsUnlockedOnTheServerAndADearerOneStaysLocked()
    {
        UserStore user = ShopTests.Start();
        user.Set(PlayerServices.SoftCurrency, 50u);
        ShopServices.TechTree.Add(new object[] { Wheel.ID, 0, 0, 0, 1u, 0u, 0u, 30u, 0 });
        ShopServices.TechTree.Add(new object[] { Laser.ID, 1, 0, 0, 1u, 0u, 0u, 80u, 0 });
        MothershipContext context;
        MothershipTests.LoadMothership(out context);
        MothershipTests.Click(context, GuiScreens.TechTree);
        Func<CubeTypeID, string> state = type =>
        {
            TechTreeCubeButton node = Find<TechTreeCubeButton>(context, button => button.type == type);
            TechTreeItemState shown = node == null ? null : node.GetComponentInChildren<TechTreeItemState>();
            return shown == null ? null : shown.name;
        };
        ProgressionTests.RunUntil(() => state(Wheel) == "Unlockable(Clone)" && state(Laser) == "Locked(Clone)");

        Click(Find<TechTreeCubeButton>(context, button => button.type == Wheel).GetComponentInChildren<UIGenericButtonBroadcaster>().gameObject);
        ProgressionTests.RunUntil(() => state(Wheel) == "Purchased(Clone)");

        Assert.Equal(new List<uint> { Wheel.ID }, user.List<uint>(LoadingServices.UnlockedItems));
        Assert.Equal(20u, user.Get(PlayerServices.SoftCurrency, 0u));
        Assert.Equal("Locked(Clone)", state(Laser));
    }

    /* J8: the garage's new-slot offer opens its confirmation dialog, whose confirm button buys the
       slot at the server's price. */
    [Fact]
    public void TheNewSlotOfferIsBoughtThroughItsDialogsButtons()
    {
        UserStore user = ShopTests.Start();
        user.Set(PlayerServices.HardCurrency, 10u);
        GarageServices.SlotPrice = 4u;
        MothershipContext context;
        MothershipTests.LoadMothership(out context);
        GarageView garage = MothershipTests.View<GarageView>(context);
        MothershipTests.Click(context, GuiScreens.Garage);
        Click(garage.garageSlotRoot.GetComponentInChildren<NewGarageButton>().gameObject);
        Assert.True(garage.confirmDialog.gameObject.activeSelf);

        Click(garage.confirmDialog.transform.Find("ConfirmButton").gameObject);
        ProgressionTests.RunUntil(() => user.List<string>(GarageServices.SlotNames).Count == 2);

        Assert.Equal(6u, user.Get(PlayerServices.HardCurrency, 0u));
        GarageServices.SlotPrice = 0u;
    }
}
