/*
 * The shops against the PlayerIO server stand-in, each through the mothership scene and its own
 * buttons: the server charges the prices it holds and the wallet follows, the community
 * shop answers from what the server keeps, a rental lasts and a rented robot can be
 * bought, the tech tree unlocks what the player can afford, and the garage's new-slot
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

    /* The state a tech tree node shows (its state template's copy), or null while it is not placed. */
    internal static string NodeState(MothershipContext context, CubeTypeID type)
    {
        TechTreeCubeButton node = Find<TechTreeCubeButton>(context, button => button.type == type);
        TechTreeItemState shown = node == null ? null : node.GetComponentInChildren<TechTreeItemState>();
        return shown == null ? null : shown.name;
    }

    /* Cubes bought in the depot are paid at their catalogue prices, a sold one pays its RP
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

    /* The community robots the server lists: a cheap and a dear one, sent in by another player. */
    internal static void ListRobots()
    {
        ShopServices.CostTiers.Add(new uint[] { 1000u, 20u, 300u, 50u, 10u, 5u });
        ShopServices.CostTiers.Add(new uint[] { 5000u, 40u, 600u, 80u, 20u, 10u });
        ShopServices.CommunityRobots.Add(new object[] { 9u, "Wasp", "maker", "wasp.png", 10u, 1.0, 1.0, 0u, 0, 0u, 0L, false, true, "maker", 0L, 0u, 0u, 4u });
        ShopServices.CommunityRobots.Add(new object[] { 10u, "Ogre", "maker", "ogre.png", 3000u, 1.0, 1.0, 0u, 0, 0u, 0L, false, true, "maker", 0L, 0u, 0u, 0u });
        ShopServices.RobotModels[9u] = new MachineModel().GetCompresesdRobotData();
    }

    /* Clicks the button, then, once its dialog shows, the dialog's confirm button. */
    internal static void ClickAndConfirm(GameObject button, GameObject dialog)
    {
        Click(button);
        ProgressionTests.RunUntil(() => dialog.activeSelf);
        Click(dialog.transform.Find("ConfirmButton").gameObject);
    }

    /* The robots the community shop's list shows. */
    internal static RobotShopCommunityItemView[] Listed(MothershipContext context)
    {
        return MothershipTests.View<RobotShopCommunityListView>(context).GetComponentsInChildren<RobotShopCommunityItemView>();
    }

    /* The uploaded robot is paid for and joins the community shop as the player's own;
       the shop shows and pays out the earnings the server kept, its cost filter lists only the
       robots of the picked tier, and the player's own robot is taken out by its remove button (the
       list's reload puts the cost filter back on any cost). */
    [Fact]
    public void TheCommunityShopAnswersFromWhatTheServerKeeps()
    {
        UserStore user = ShopTests.Start();
        user.Set(PlayerServices.SoftCurrency, 500u);
        user.Set("shopEarnings", new uint[] { 10u, 5u, 1u, 1u });
        PlayerServices.GiveStarterRobot(user);
        ListRobots();
        MothershipContext context;
        MothershipTests.LoadMothership(out context);
        RobotSubmissionView submission = MothershipTests.View<RobotSubmissionView>(context);
        Click(MothershipTests.View<TriggerUploadView>(context).button.gameObject);
        ProgressionTests.RunUntil(() => submission.gameObject.activeSelf);
        submission.nameInput.value = "Crab";
        Click(submission.confirmButton.gameObject);
        ProgressionTests.RunUntil(() => ShopServices.CommunityRobots.Count == 3);
        Assert.Equal(450u, user.Get(PlayerServices.SoftCurrency, 0u));

        MothershipTests.Click(context, GuiScreens.RobotShop);
        RobotShopCommunityListView list = MothershipTests.View<RobotShopCommunityListView>(context);
        ProgressionTests.RunUntil(() => Listed(context).Length == 3 && list.firstEarningsLabel.text == "10");
        Click(list.earningButton.gameObject);
        ProgressionTests.RunUntil(() => list.collectedEarningsPopup.activeSelf);
        Assert.Equal(new uint[] { 460u, 5u }, new uint[] { user.Get(PlayerServices.SoftCurrency, 0u), user.Get(PlayerServices.HardCurrency, 0u) });

        UIPopupList costs = list.costFilter.GetComponent<UIPopupList>();
        costs.value = costs.items[1];
        ProgressionTests.RunUntil(() => Listed(context).Length == 2);
        RobotShopModelView model = MothershipTests.View<RobotShopModelView>(context);
        Click(Array.Find(Listed(context), item => item.nameLabel.text == "Crab").gameObject);
        ProgressionTests.RunUntil(() => model.nameLabel.text == "Crab" && model.removeSubmissionButton.activeSelf);
        Click(model.removeSubmissionButton);
        ProgressionTests.RunUntil(() => Listed(context).Length == 2 && !Array.Exists(Listed(context), item => item.nameLabel.text == "Crab"));

        Assert.Equal(2, ShopServices.CommunityRobots.Count);
    }

    /* A robot rented through the shop's buttons is paid in RP and rented for the server's
       rental time, so selecting it in the garage of the next session shows no expiry; its sender
       earns by its tier. The garage's buy button then buys it for GC, and it becomes a garage slot
       of the player's. */
    [Fact]
    public void ARentalLastsAndTheRentedRobotIsBoughtIntoTheGarage()
    {
        UserStore user = ShopTests.Start();
        user.Set(PlayerServices.SoftCurrency, 100u);
        user.Set(PlayerServices.HardCurrency, 400u);
        ListRobots();
        MothershipContext context;
        MothershipTests.LoadMothership(out context);
        MothershipTests.Click(context, GuiScreens.RobotShop);
        ProgressionTests.RunUntil(() => Listed(context).Length == 2);
        RobotShopModelView model = MothershipTests.View<RobotShopModelView>(context);
        RobotShopTransactionView dialogs = MothershipTests.View<RobotShopTransactionView>(context);
        Click(Listed(context)[0].gameObject);
        ProgressionTests.RunUntil(() => model.nameLabel.text == "Wasp" && model.rentButton.activeSelf);
        ClickAndConfirm(model.rentButton, dialogs.rentTransactionDialog.gameObject);
        ProgressionTests.RunUntil(() => user.Table<uint, long>("rentals").ContainsKey(9u));

        Assert.True(new DateTime(user.Table<uint, long>("rentals")[9u]) > DateTime.UtcNow.Add(ShopServices.RentalTime).AddMinutes(-1));
        Assert.Equal(80u, user.Get(PlayerServices.SoftCurrency, 0u));
        Assert.Equal(10u, PlayerIOServer.User("maker").Get<uint[]>("shopEarnings", null)[0]);

        MothershipTests.LoadMothership(out context);
        dialogs = MothershipTests.View<RobotShopTransactionView>(context);
        GarageView garage = MothershipTests.View<GarageView>(context);
        MothershipTests.Click(context, GuiScreens.Garage);
        Predicate<GarageSlot> rental = slot => !slot.isOwned && slot.robotNameLabel.text == "Wasp";
        ProgressionTests.RunUntil(() => Array.Exists(garage.garageSlotRoot.GetComponentsInChildren<GarageSlot>(), rental));
        Click(Array.Find(garage.garageSlotRoot.GetComponentsInChildren<GarageSlot>(), rental).gameObject);
        ProgressionTests.RunUntil(() => garage.countdownLabel.text.EndsWith("rented"));
        Assert.False(dialogs.rentalExpiredDialog.gameObject.activeSelf);
        ClickAndConfirm(garage.buyRobotBtn, dialogs.transactionDialog.gameObject);
        ProgressionTests.RunUntil(() => user.List<string>(GarageServices.SlotNames).Contains("Wasp"));

        Assert.Empty(user.Table<uint, long>("rentals"));
        Assert.Equal(400u - 304u, user.Get(PlayerServices.HardCurrency, 0u));
    }

    /* The tree shows the node the player's RP pays for as unlockable and the dearer one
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
        ProgressionTests.RunUntil(() => NodeState(context, Wheel) == "Unlockable(Clone)" && NodeState(context, Laser) == "Locked(Clone)");

        Click(Find<TechTreeCubeButton>(context, button => button.type == Wheel).GetComponentInChildren<UIGenericButtonBroadcaster>().gameObject);
        ProgressionTests.RunUntil(() => NodeState(context, Wheel) == "Purchased(Clone)");

        Assert.Equal(new List<uint> { Wheel.ID }, user.List<uint>(LoadingServices.UnlockedItems));
        Assert.Equal(20u, user.Get(PlayerServices.SoftCurrency, 0u));
        Assert.Equal("Locked(Clone)", NodeState(context, Laser));
    }

    /* The garage's new-slot offer opens its confirmation dialog, whose confirm button buys the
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
