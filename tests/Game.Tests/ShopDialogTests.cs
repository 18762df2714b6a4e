/*
 * The shop dialogs' buttons, each through the mothership scene against the PlayerIO server
 * stand-in: a rental is cancelled and a refused one closed from its dialog, the second
 * premium offer is picked by its own button, and the community shop's cost filter goes back
 * to any cost.
 */
using System;
using GameServers;
using Mothership;
using UnityEngine;
using Xunit;

public class ShopDialogTests
{
    static void Click(GameObject button)
    {
        UICamera.Notify(button, "OnClick", null);
    }

    static RobotShopCommunityItemView[] Listed(MothershipContext context)
    {
        return MothershipTests.View<RobotShopCommunityListView>(context).GetComponentsInChildren<RobotShopCommunityItemView>();
    }

    /* The community shop opened on a cheap and a dear robot of the server's two cost tiers. */
    static MothershipContext OpenCommunityShop()
    {
        ShopServices.CostTiers.Add(new uint[] { 1000u, 20u, 300u, 50u, 10u, 5u });
        ShopServices.CostTiers.Add(new uint[] { 5000u, 40u, 600u, 80u, 20u, 10u });
        ShopServices.CommunityRobots.Add(new object[] { 9u, "Wasp", "maker", "wasp.png", 10u, 1.0, 1.0, 0u, 0, 0u, 0L, false, true, "maker", 0L, 0u, 0u, 4u });
        ShopServices.CommunityRobots.Add(new object[] { 10u, "Ogre", "maker", "ogre.png", 3000u, 1.0, 1.0, 0u, 0, 0u, 0L, false, true, "maker", 0L, 0u, 0u, 0u });
        ShopServices.RobotModels[9u] = new MachineModel().GetCompresesdRobotData();
        MothershipContext context;
        MothershipTests.LoadMothership(out context);
        MothershipTests.Click(context, GuiScreens.RobotShop);
        ProgressionTests.RunUntil(() => Listed(context).Length == 2);
        return context;
    }

    /* The rent dialog's cancel button closes it and rents nothing; the dearer robot's rental,
       which the RP can't pay, shows the not-enough-RP dialog, which its close button closes. */
    [Fact]
    public void ARentalIsCancelledAndARefusedOneClosedFromTheirDialogs()
    {
        UserStore user = ShopTests.Start();
        user.Set(PlayerServices.SoftCurrency, 30u);
        MothershipContext context = OpenCommunityShop();
        RobotShopModelView model = MothershipTests.View<RobotShopModelView>(context);
        RobotShopTransactionView dialogs = MothershipTests.View<RobotShopTransactionView>(context);
        Click(Array.Find(Listed(context), item => item.nameLabel.text == "Wasp").gameObject);
        ProgressionTests.RunUntil(() => model.nameLabel.text == "Wasp" && model.rentButton.activeSelf);
        Click(model.rentButton);
        ProgressionTests.RunUntil(() => dialogs.rentTransactionDialog.gameObject.activeSelf);

        Click(dialogs.rentTransactionDialog.transform.Find("CancelButton").gameObject);
        EngineHost.RunFrames(10);
        Assert.False(dialogs.rentTransactionDialog.gameObject.activeSelf);
        Assert.Empty(user.Table<uint, long>("rentals"));

        Click(Array.Find(Listed(context), item => item.nameLabel.text == "Ogre").gameObject);
        ProgressionTests.RunUntil(() => model.nameLabel.text == "Ogre" && model.rentButton.activeSelf);
        Click(model.rentButton);
        ProgressionTests.RunUntil(() => dialogs.notEnoughRPDialog.gameObject.activeSelf);
        Click(dialogs.notEnoughRPDialog.transform.Find("CloseButton").gameObject);
        Assert.False(dialogs.notEnoughRPDialog.gameObject.activeSelf);
    }

    /* With a week and a month served, the month's button picks the month, whose confirmation
       buys it; the week's confirmation is cancelled first. */
    [Fact]
    public void TheSecondPremiumOfferIsPickedByItsButton()
    {
        UserStore user = ShopTests.Start();
        user.Set(PlayerServices.HardCurrency, 100u);
        ShopServices.PremiumProducts.Add(new object[] { "week", 30u });
        ShopServices.PremiumProducts.Add(new object[] { "month", 90u });
        MothershipContext context;
        MothershipTests.LoadMothership(out context);
        BuyPremiumView premium = MothershipTests.View<BuyPremiumView>(context);
        MothershipTests.Click(context, GuiScreens.BuyPremium);
        Func<uint, GameObject> offer = index => Array.Find(premium.GetComponentsInChildren<UIButtonBroadcasterUInt>(), button => button.sendValue == index).gameObject;

        Click(offer(0u));
        ProgressionTests.RunUntil(() => premium.confirmationDialog.activeSelf);
        Assert.Equal("week", premium.offerNameLabel.text);
        Click(premium.confirmationDialog.transform.Find("CancelButton").gameObject);
        Assert.False(premium.confirmationDialog.activeSelf);

        Click(offer(1u));
        ProgressionTests.RunUntil(() => premium.confirmationDialog.activeSelf);
        Assert.Equal("month", premium.offerNameLabel.text);
        Click(premium.confirmationDialog.transform.Find("ConfirmButton").gameObject);
        ProgressionTests.RunUntil(() => user.List<PlayerIOClient.Message>("transactions").Count == 1);

        Assert.Equal(10u, user.Get(PlayerServices.HardCurrency, 0u));
    }

    /* The cost filter set to the cheap tier lists its robot alone; set back to any cost, it
       lists both again. */
    [Fact]
    public void TheCostFilterIsSetBackToAnyCost()
    {
        ShopTests.Start();
        MothershipContext context = OpenCommunityShop();
        UIPopupList costs = MothershipTests.View<RobotShopCommunityListView>(context).costFilter.GetComponent<UIPopupList>();

        costs.value = costs.items[1];
        ProgressionTests.RunUntil(() => Listed(context).Length == 1);
        costs.value = costs.items[0];
        ProgressionTests.RunUntil(() => Listed(context).Length == 2);
    }
}
