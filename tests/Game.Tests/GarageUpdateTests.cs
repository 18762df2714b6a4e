/*
 * The garage after a robot shop transaction, through the mothership scene's own buttons: a
 * robot rented in the shop shows in the garage at once; bought from its rental slot it becomes a
 * selectable owned slot at once, and a deleted rental leaves the garage at once, its owned slot
 * still selectable; no error shows, the loading screen goes and the grid holds the newly selected
 * slot's robot alone.
 */
using System;
using GameServers;
using Mothership;
using UnityEngine;
using Xunit;

public class GarageUpdateTests : IDisposable
{
    /* The robot's sender keeps no earnings from these rentals for the tests that follow. */
    public void Dispose()
    {
        PlayerIOServer.User("maker").Clear();
    }

    static void Click(GameObject button)
    {
        UICamera.Notify(button, "OnClick", null);
    }

    static GarageSlot Slot(GarageView garage, bool owned, string name)
    {
        return Array.Find(garage.garageSlotRoot.GetComponentsInChildren<GarageSlot>(), slot => slot.isOwned == owned && slot.robotNameLabel.text == name);
    }

    /* The player rents the cheap community robot, of two cubes of a type the player has not
       unlocked, through the shop's buttons, then opens the garage of the same session and selects
       the robot's rental slot. */
    static GarageView RentAndSelect(out RobotShopTransactionView dialogs, out ChunkStorage grid)
    {
        UserStore user = ShopTests.Start();
        user.Set(PlayerServices.SoftCurrency, 100u);
        user.Set(PlayerServices.HardCurrency, 400u);
        ShopServerTests.ListRobots();
        MachineModel wasp = new MachineModel();
        wasp.GetCubes().Add(BattleTests.Cube(CubeTypeID.StandardCubeID, 1));
        wasp.GetCubes().Add(BattleTests.Cube(CubeTypeID.StandardCubeID, 2));
        ShopServices.RobotModels[9u] = wasp.GetCompresesdRobotData();
        MothershipContext context;
        grid = MothershipTests.LoadMothership(out context).Build<ChunkStorage>();
        MothershipTests.Click(context, GuiScreens.RobotShop);
        ProgressionTests.RunUntil(() => ShopServerTests.Listed(context).Length == 2);
        RobotShopModelView model = MothershipTests.View<RobotShopModelView>(context);
        RobotShopTransactionView transactions = dialogs = MothershipTests.View<RobotShopTransactionView>(context);
        Click(ShopServerTests.Listed(context)[0].gameObject);
        ProgressionTests.RunUntil(() => model.nameLabel.text == "Wasp" && model.rentButton.activeSelf);
        ShopServerTests.ClickAndConfirm(model.rentButton, transactions.rentTransactionDialog.gameObject);
        ProgressionTests.RunUntil(() => user.Table<uint, long>("rentals").ContainsKey(9u));

        GarageView garage = MothershipTests.View<GarageView>(context);
        MothershipTests.Click(context, GuiScreens.Garage);
        ProgressionTests.RunUntil(() => Slot(garage, false, "Wasp") != null);
        Click(Slot(garage, false, "Wasp").gameObject);
        ProgressionTests.RunUntil(() => garage.countdownLabel.text.EndsWith("rented"));
        Assert.Equal(2, grid.GetAllCubes().Count);
        return garage;
    }

    /* The owned slot of that name clicked and shown, with no error and no loading screen left. */
    static void SelectOwned(GarageView garage, string name, string bay)
    {
        Click(Slot(garage, true, name).gameObject);
        ProgressionTests.RunUntil(() => garage.bayNumberLabel.text == bay && garage.dismantleBtn.activeSelf && UnityEngine.Object.FindObjectOfType<GenericLoadingScreen>() == null);
        Assert.Null(UnityEngine.Object.FindObjectOfType<GenericErrorDialogue>());
    }

    [Fact]
    public void ARobotRentedThenBoughtReachesTheGarageAtOnce()
    {
        RobotShopTransactionView dialogs;
        ChunkStorage grid;
        GarageView garage = RentAndSelect(out dialogs, out grid);

        ShopServerTests.ClickAndConfirm(garage.buyRobotBtn, dialogs.transactionDialog.gameObject);
        ProgressionTests.RunUntil(() => Slot(garage, true, "Wasp") != null && UnityEngine.Object.FindObjectOfType<GenericLoadingScreen>() == null);

        Assert.Null(Slot(garage, false, "Wasp"));
        Assert.Equal(2, grid.GetAllCubes().Count);
        SelectOwned(garage, string.Empty, "1");
        Assert.Empty(grid.GetAllCubes());
        SelectOwned(garage, "Wasp", "2");
        Assert.Equal(2, grid.GetAllCubes().Count);
    }

    [Fact]
    public void ADeletedRentalLeavesTheGarageAtOnce()
    {
        RobotShopTransactionView dialogs;
        ChunkStorage grid;
        GarageView garage = RentAndSelect(out dialogs, out grid);

        ShopServerTests.ClickAndConfirm(garage.deleteRentalBtn, dialogs.deleteRentalDialog.gameObject);
        ProgressionTests.RunUntil(() => Slot(garage, false, "Wasp") == null && UnityEngine.Object.FindObjectOfType<GenericLoadingScreen>() == null);

        Assert.Empty(grid.GetAllCubes());
        SelectOwned(garage, string.Empty, "1");
    }
}
