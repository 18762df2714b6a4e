/*
 * The shop and economy jobs: the cube depot, the tech tree, the curated robot shop,
 * the community robot shop, rentals, uploading and rating a robot,
 * the wallet and premium time, buying GC with real money and redeeming codes.
 * Each test loads the mothership scene as the login loads it, takes the views the scene holds and
 * the objects its context's container built, acts as the player (a click, a typed code) or as the
 * PlayerIO server stand-in (its saved data) and runs the engine's frames. Then the rules the jobs
 * rest on: not enough currency, an empty cart, an empty or refused code, an unpaid purchase.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ABTesting;
using GameServers;
using Mothership;
using Svelto.Context;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;
using Xunit;

public class ShopTests
{
    internal static readonly CubeTypeID Cube = CubeTypeID.StandardCubeID;
    internal static readonly CubeTypeID Wheel = new CubeTypeID(2295832802);

    /* A fresh engine, the session's cached server data and the task runner reset, the shopper
       logged in with its saved data emptied, and the server's shop tables emptied (its sell scale
       back to the whole price) too. */
    internal static UserStore Start()
    {
        EngineHost.Reset();
        MainThreadCaller.Init();
        SessionState2.cubeListEntries = null;
        SessionState2.ironCubesInfo = null;
        SessionState2.premiumData = null;
        SessionState2.ItemDataCache = null;
        SessionState2.GarageSlots = new Dictionary<uint, GarageSlotData>();
        SessionState2.eed = new Dictionary<uint, GarageSlotData>();
        SessionState2.eee = new Dictionary<uint, GarageSlotData>();
        typeof(Svelto.Tasks.RunnerBehaviour).GetField("_isQuitting", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        ProgressionTests.LevelTable(new uint[] { 0u, 1000u });
        ShopServices.Catalogue.Clear();
        ShopServices.PremiumProducts.Clear();
        ShopServices.RobotShopItems.Clear();
        ShopServices.RobotModels.Clear();
        ShopServices.CostTiers.Clear();
        ShopServices.PromoCodes.Clear();
        ShopServices.CommunityRobots.Clear();
        ShopServices.TechTree.Clear();
        ShopServices.PremiumTimes.Clear();
        ShopServices.SellScale = 1f;
        SessionState2._cachedIncomeScaleSell = null;
        SessionState2._cachedIncomeScaleFactor = null;
        new LoadUnlockedItemsService().ClearCache();
        ErrorWindow.Init(null);
        typeof(PlayerIOSession).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        PlayerIOSession session = PlayerIOSession.GetInstance();
        bool loggedIn = false;
        session.RegisterUser("shopper", "token", client => loggedIn = true, error => { throw new Exception(error.Message); });
        ProgressionTests.RunUntil(() => loggedIn);
        UserStore user = PlayerIOServer.User(session.GetUserId());
        user.Clear();
        ABTestHelper.SetTestInfo(new TestInfo { ActiveTestName = string.Empty, TestGroup = 1 });
        return user;
    }

    /* The mothership scene loaded as the login loads it, run until its boot sequence has ended;
       its context's container. */
    static IContainer Mothership(out MothershipContext context)
    {
        SceneTable.Register();
        EngineHost.LoadScene(LoadingSequence.LevelSceneName);
        EngineHost.Frame();
        context = UnityEngine.Object.FindObjectOfType<MothershipContext>();
        Assert.NotNull(context);
        MainLevel root = (MainLevel)typeof(UnityContext<MainLevel>)
            .GetField("compositionRoot", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(context);
        IContainer container = root.container;
        bool started = false;
        container.Build<FrameworkStartup>().RegisterStartupCallback(() => started = true);
        ProgressionTests.RunUntil(() => started);
        return container;
    }

    /* A click on the scene's button that opens the given screen. */
    static void Click(MothershipContext context, GuiScreens screen)
    {
        foreach (UIDisplayScreenListener listener in context.GetComponentsInChildren<UIDisplayScreenListener>(true))
        {
            if (listener.screenToDisplay == screen)
            {
                listener.Listen(ButtonType.Confirm);
                return;
            }
        }
        Assert.Fail("no button opens " + screen);
    }

    /* A view the scene holds. */
    static T View<T>(MothershipContext context) where T : Component
    {
        return context.GetComponentInChildren<T>(true);
    }

    static Dictionary<uint, uint> Inventory(UserStore user)
    {
        return user.Table<uint, uint>(PlayerServices.Inventory);
    }

    /* The wallet widget shows what the server holds, and a premium offer the player can
       afford asks to be confirmed; confirming buys it. */
    [Fact]
    public void TheWalletShowsTheSavedCurrenciesAndAnAffordablePremiumOfferIsConfirmedAndBought()
    {
        UserStore user = Start();
        user.Set(PlayerServices.SoftCurrency, 1200u);
        user.Set(PlayerServices.HardCurrency, 40u);
        ShopServices.PremiumProducts.Add(new object[] { "week", 30u });
        MothershipContext context;
        IContainer container = Mothership(out context);

        WalletWidget widget = View<WalletWidget>(context);
        ProgressionTests.RunUntil(() => widget.rpTotalLabel.text == "1200" && widget.gcTotalLabel.text == "40");

        PremiumTimer timer = container.Build<PremiumTimer>();
        BuyPremiumView premium = View<BuyPremiumView>(context);
        ProgressionTests.RunUntil(() => timer.Offers != null);
        Click(context, GuiScreens.BuyPremium);
        Assert.True(premium.gameObject.activeSelf);

        premium.Listen(0u);
        Assert.True(premium.confirmationDialog.activeSelf);
        Assert.Equal("week", premium.offerNameLabel.text);
        Assert.Equal("30", premium.offerCostLabel.text);

        premium.Listen(ButtonType.Confirm);
        ProgressionTests.RunUntil(() => user.List<PlayerIOClient.Message>("transactions").Count == 1);
        Assert.False(premium.confirmationDialog.activeSelf);
    }

    /* An offer dearer than the player's GC shows the not-enough-money dialog. */
    [Fact]
    public void APremiumOfferDearerThanTheGcShowsNotEnoughMoney()
    {
        UserStore user = Start();
        user.Set(PlayerServices.HardCurrency, 10u);
        ShopServices.PremiumProducts.Add(new object[] { "month", 90u });
        MothershipContext context;
        IContainer container = Mothership(out context);
        PremiumTimer timer = container.Build<PremiumTimer>();
        BuyPremiumView premium = View<BuyPremiumView>(context);
        ProgressionTests.RunUntil(() => timer.Offers != null);
        Click(context, GuiScreens.BuyPremium);
        Assert.True(premium.gameObject.activeSelf);

        premium.Listen(0u);
        ProgressionTests.RunUntil(() => premium.notEnoughMoneyDialog.activeSelf);

        Assert.False(premium.confirmationDialog.activeSelf);
    }

    /* The depot of the scene with the cube and the wheel on sale, the player's inventory loaded
       and the cart built: the cart listener and layout on one object, the buy button beside them. */
    internal sealed class Depot
    {
        public IContainer Container;
        public CubeSaleController Sales;
        public DepotCartListener Listener;
        public DepotCartLayout Layout;
        public UIProcessCartButton BuyButton;
    }

    internal static Depot OpenDepot()
    {
        ShopServices.Catalogue.Add(new object[] { Cube.ID, 25u, 2u, false, false });
        ShopServices.Catalogue.Add(new object[] { Wheel.ID, 100u, 8u, false, false });
        Depot depot = new Depot();
        MothershipContext context;
        depot.Container = Mothership(out context);
        depot.Sales = depot.Container.Build<CubeSaleController>();
        Click(context, GuiScreens.CubeDepot);
        Assert.True(depot.Container.Build<ShopScreen>().IsOpen());
        depot.Layout = View<DepotCartLayout>(context);
        depot.Listener = View<DepotCartListener>(context);
        depot.BuyButton = View<UIProcessCartButton>(context);
        EngineHost.RunFrames(10);
        return depot;
    }

    static void AddToCart(Depot depot, CubeTypeID cube, CurrencyType currency, int count)
    {
        AddCartButtonData data = new AddCartButtonData();
        data.cubeType = cube;
        data.currencyType = currency;
        data.numberToAdd = count;
        depot.Listener.Listen(data);
        EngineHost.RunFrames(2);
    }

    /* Cubes put in the cart are bought when the buy button is clicked; they join the
       inventory the server keeps and the cart empties. */
    [Fact]
    public void CubesInTheCartAreBoughtAndJoinTheInventory()
    {
        UserStore user = Start();
        user.Set(PlayerServices.SoftCurrency, 1000u);
        user.Set(PlayerServices.HardCurrency, 10u);
        Depot depot = OpenDepot();

        AddToCart(depot, Cube, CurrencyType.SC, 3);
        AddToCart(depot, Wheel, CurrencyType.HC, 1);
        Assert.Equal(3u, depot.Sales.GetPurchase(Cube).FirstId);
        Assert.Equal(new Balance(75u, 8u).softCurrency, depot.Sales.GetPurchaseBalance().softCurrency);
        Assert.Equal(8u, depot.Sales.GetPurchaseBalance().hardCurrency);
        Assert.True(depot.Layout.buyButton.isEnabled);

        depot.BuyButton.OnClick();
        ProgressionTests.RunUntil(() => !depot.Sales.HasPurchase(Cube));

        Assert.Equal(3u, Inventory(user)[Cube.ID]);
        Assert.Equal(1u, Inventory(user)[Wheel.ID]);
        Assert.Equal(3u, depot.Container.Build<ICubeInventory>().GetCubeCount(Cube));
        Assert.False(depot.Sales.HasPurchase(Wheel));
    }

    /* Owned cubes put in the cart for sale leave the inventory. */
    [Fact]
    public void OwnedCubesInTheCartAreSold()
    {
        UserStore user = Start();
        Inventory(user)[Cube.ID] = 5u;
        Depot depot = OpenDepot();

        AddToCart(depot, Cube, CurrencyType.SellSC, 2);
        Assert.True(depot.Sales.HasSale(Cube));

        depot.BuyButton.OnClick();
        ProgressionTests.RunUntil(() => !depot.Sales.HasSale(Cube));

        Assert.Equal(3u, Inventory(user)[Cube.ID]);
    }

    /* A purchase the wallet cannot pay for is taken out of the cart again. */
    [Fact]
    public void APurchaseDearerThanTheWalletIsTakenBackOutOfTheCart()
    {
        UserStore user = Start();
        user.Set(PlayerServices.SoftCurrency, 60u);
        Depot depot = OpenDepot();

        AddToCart(depot, Cube, CurrencyType.SC, 2);
        AddToCart(depot, Cube, CurrencyType.SC, 1);

        Assert.Equal(2u, depot.Sales.GetPurchase(Cube).FirstId);
        Assert.Equal(50u, depot.Sales.GetPurchaseBalance().softCurrency);
    }

    /* More cubes than the player owns cannot be sold. */
    [Fact]
    public void MoreCubesThanOwnedCannotBeSold()
    {
        UserStore user = Start();
        Inventory(user)[Cube.ID] = 1u;
        Depot depot = OpenDepot();

        AddToCart(depot, Cube, CurrencyType.SellSC, 2);

        Assert.False(depot.Sales.HasSale(Cube));
    }

    /* An empty cart cannot be bought: the buy button is off and confirming sends
       nothing. */
    [Fact]
    public void AnEmptyCartSendsNoPurchase()
    {
        UserStore user = Start();
        user.Set(PlayerServices.SoftCurrency, 1000u);
        Depot depot = OpenDepot();

        Assert.False(depot.Layout.buyButton.isEnabled);
        depot.BuyButton.OnClick();
        EngineHost.RunFrames(30);

        Assert.Empty(Inventory(user));
    }

    /* The code screen opened as the player opens it, by the pause menu's button; its
       controller and the scene's view. */
    static CodeScreenController CodeScreen(IContainer container, MothershipContext context, out EnterCodeScreen view)
    {
        view = View<EnterCodeScreen>(context);
        Click(context, GuiScreens.PauseMenu);
        Click(context, GuiScreens.EnterCodeScreen);
        return container.Build<CodeScreenController>();
    }

    /* The code typed into the code screen and its confirm button clicked. */
    static void Submit(EnterCodeScreen view, string code)
    {
        view.codeInput.value = code;
        view.GetComponentInChildren<UIGenericButtonBroadcaster>(true).OnClick();
    }

    /* A promo code the server knows is redeemed: the screen shows its confirmation. */
    [Fact]
    public void AKnownPromoCodeIsRedeemed()
    {
        Start();
        ShopServices.PromoCodes["SPRING"] = "spring bonus";
        MothershipContext context;
        IContainer container = Mothership(out context);
        EnterCodeScreen view;
        CodeScreenController screen = CodeScreen(container, context, out view);
        Assert.True(screen.IsOpen());

        Submit(view, "SPRING");
        ProgressionTests.RunUntil(() => view.confirmation.activeSelf);
    }

    /* An empty code and a code the server refuses are not redeemed, and so is a serial
       key the server does not know; the screen stays open for another code. */
    [Theory]
    [InlineData("")]
    [InlineData("NOSUCHCODE")]
    public void AnEmptyOrRefusedCodeIsNotRedeemed(string code)
    {
        UserStore user = Start();
        MothershipContext context;
        IContainer container = Mothership(out context);
        EnterCodeScreen view;
        CodeScreenController screen = CodeScreen(container, context, out view);

        Submit(view, code);
        Assert.NotNull(GameObject.Find(StringResolver.ResolveString(85313189)));
        ProgressionTests.RunUntil(() => GameObject.Find(StringResolver.ResolveString(85313189)) == null);

        Assert.False(view.confirmation.activeSelf);
        Assert.True(screen.IsOpen());
    }

    /* The balance table (the settings the client downloads, the payment service's address among
       them) loaded as the login loads it. */
    static void LoadBalanceTable()
    {
        System.Collections.IEnumerator load = StringTable.LoadAsync(loaded => Assert.True(loaded));
        while (load.MoveNext())
        {
        }
    }

    /* Without Steam, a GC bundle picked on the Galaxy Cash screen is bought through the
       payment web service, which gives no order: the purchase fails and the wallet stays as it
       was. */
    [Fact]
    public void BuyingGcWithoutSteamIsNotPaid()
    {
        UserStore user = Start();
        user.Set(PlayerServices.HardCurrency, 5u);
        SessionState.Begin("shopper");
        SessionState2.GalaxyCash = null;
        SessionState2.LevelTable = null;
        ProgressionTests.LevelTable();
        WebServicesServer webServices = new WebServicesServer();
        webServices.StaticData[(byte)Services.Web.Photon.WebServicesOperationCode.GetGalaxyCashPricePoints] = new Dictionary<string, ExitGames.Client.Photon.Hashtable>
        {
            { "ENTRY_0", new ExitGames.Client.Photon.Hashtable { { "ID", 500 }, { "Cash", new Dictionary<string, object> { { "USD", 4.99 }, { "EUR", 4.49 } } } } },
        };
        PhotonServerHost.Register(WebServicesLobbyClient.ApplicationName, webServices);
        LoadBalanceTable();
        MothershipContext context;
        IContainer container = Mothership(out context);
        Assert.IsType<KeyboardController>(container.Build<IRealMoneyPurchaseHandler>());
        IWallet wallet = container.Build<IWallet>();
        bool loaded = false;
        wallet.RefreshBalance(() => loaded = true);
        ProgressionTests.RunUntil(() => loaded);
        Click(context, GuiScreens.GalaxyCash);
        Assert.True(View<GalaxyCashView>(context).gameObject.activeSelf);

        View<GalaxyCashView>(context).GetComponentInChildren<UIPopupList>(true).value = "EUR";
        View<UICurrencyBundleSelectionButton>(context).OnClick();
        ProgressionTests.RunUntil(() => UnityEngine.Object.FindObjectOfType<GenericErrorDialogue>() != null);
        PhotonServerHost.Register(WebServicesLobbyClient.ApplicationName, new WebServicesServer());
        SessionState2.GalaxyCash = null;

        Assert.Equal(ServerOperationCode.BUY_GC.ToString(), UnityEngine.Object.FindObjectOfType<GenericErrorDialogue>().headerLabel.text);
        Assert.Equal(5u, wallet.GetCurrentBalance().hardCurrency);
    }

    /* The Steam flow needs Steam, which never pays here: the purchase is never
       authorized, so it is never finalised. */
    [Fact]
    public void TheSteamMicroTransactionIsNeverAuthorized()
    {
        UserStore user = Start();
        IServiceRequestFactory factory = new OnlineServiceRequestFactory();
        bool answered = false;
        bop request = factory.Create<bop>();
        PlayerSession session = new PlayerSession(SessionPlatform.PC, "shopper", "token", "os");
        session.wvo = "500";
        session.wvp = "EUR";
        session.wvq = "500 GC";
        session.wvr = "4.99";
        session.wvs = "gc500";
        request.Inject(session);
        request.SetAnswer(new ServiceAnswer<alg>(result => answered = true, behaviour => answered = true));
        request.Execute();
        EngineHost.RunFrames(60);

        Assert.False(answered);
        Assert.False(SteamManager.Instance().IsReady());
    }


    /* Opening the shop loads the robots, the cost filter and the earnings; claiming the
       earnings shows what was collected. */
    [Fact]
    public void TheCommunityShopLoadsItsListAndItsEarningsCanBeClaimed()
    {
        Start();
        ShopServices.CostTiers.Add(new uint[] { 1000u, 20u, 300u, 50u, 10u, 5u });
        MothershipContext context;
        IContainer container = Mothership(out context);
        RobotShopCommunityListView list = View<RobotShopCommunityListView>(context);
        PurchaseManager shop = container.Build<PurchaseManager>();

        shop.tca();
        ProgressionTests.RunUntil(() => !list.showMoreButton.activeSelf);

        Assert.False(list.earningButton.isEnabled);
        list.Listen(ButtonType.ClaimCommunityShopEarnings);
        ProgressionTests.RunUntil(() => list.collectedEarningsPopup.activeSelf);
        Assert.Equal("0", list.collectedEarningsLabels[0].text);
    }

    /* Renting a community robot the wallet can pay for asks for confirmation; confirming
       rents it and the rental is what the shop's reload of the rentals then returns. Deleting it
       removes it again. */
    [Fact]
    public void ARentedRobotIsKeptAndCanBeDeleted()
    {
        UserStore user = Start();
        user.Set(PlayerServices.SoftCurrency, 500u);
        ShopServices.CostTiers.Add(new uint[] { 1000u, 20u, 300u, 50u, 10u, 5u });
        ShopServices.CommunityRobots.Add(new object[] { 77u, "Crab", "maker", "crab.png", 400u, 3.0, 4.0, 0u, 0, 5u, 0L, false, true, "maker", 0L, 0u, 0u, 0u });
        MothershipContext context;
        IContainer container = Mothership(out context);
        TransactionService transactions = container.Build<TransactionService>();
        RobotShopTransactionView dialogs = View<RobotShopTransactionView>(context);
        IAmmoStore rentals = container.Build<IAmmoStore>();
        bool loaded = false;
        rentals.__n4f5c5a5c7d579bf0a8abbaad(() => loaded = true);
        rentals.__na0575947d57f22235e403bd9();
        ProgressionTests.RunUntil(() => loaded);
        RobotRecord robot = new RobotRecord(77u, "Crab", "maker", "crab.png", 400u, 3.0, 4.0, 0u, (RobotClass)0, 5u, DateTime.UtcNow, false, true, "maker", DateTime.UtcNow, 0u, 0u, 0u);
        robot.ResolveParent(rentals.__n099967b691801096d72e1857());

        transactions.BeginTransaction(new RobotShopTransaction(RobotShopTransactionType.Rent, robot, default(DateTime)));
        ProgressionTests.RunUntil(() => dialogs.rentTransactionDialog.gameObject.activeSelf);
        Assert.Equal("20", dialogs.rentTransactionDialog.priceLabel.text);
        dialogs.Listen(ButtonType.Confirm);
        ProgressionTests.RunUntil(() => user.Table<uint, long>("rentals").ContainsKey(77u));

        DateTime rentedUntil = default(DateTime);
        ProgressionTests.RunUntil(() => rentals.__n64bfde2b7febc403dca87d32(77u, out rentedUntil));

        transactions.BeginTransaction(new RobotShopTransaction(RobotShopTransactionType.DeleteRental, robot, rentedUntil));
        ProgressionTests.RunUntil(() => dialogs.deleteRentalDialog.gameObject.activeSelf);
        dialogs.Listen(ButtonType.Confirm);
        ProgressionTests.RunUntil(() => !user.Table<uint, long>("rentals").ContainsKey(77u));
    }

    /* A rental dearer than the player's RP shows the not-enough-RP dialog and sends
       nothing. */
    [Fact]
    public void ARentalDearerThanTheRpShowsNotEnoughRp()
    {
        UserStore user = Start();
        user.Set(PlayerServices.SoftCurrency, 10u);
        ShopServices.CostTiers.Add(new uint[] { 1000u, 20u, 300u, 50u, 10u, 5u });
        MothershipContext context;
        IContainer container = Mothership(out context);
        TransactionService transactions = container.Build<TransactionService>();
        RobotShopTransactionView dialogs = View<RobotShopTransactionView>(context);
        IAmmoStore rentals = container.Build<IAmmoStore>();
        bool loaded = false;
        rentals.__n4f5c5a5c7d579bf0a8abbaad(() => loaded = true);
        rentals.__na0575947d57f22235e403bd9();
        ProgressionTests.RunUntil(() => loaded);
        RobotRecord robot = new RobotRecord(78u, "Bee", "maker", "bee.png", 400u, 3.0, 4.0, 0u, (RobotClass)0, 5u, DateTime.UtcNow, false, true, "maker", DateTime.UtcNow, 0u, 0u, 0u);
        robot.ResolveParent(rentals.__n099967b691801096d72e1857());

        transactions.BeginTransaction(new RobotShopTransaction(RobotShopTransactionType.Rent, robot, default(DateTime)));
        ProgressionTests.RunUntil(() => dialogs.notEnoughRPDialog.gameObject.activeSelf);

        Assert.False(dialogs.rentTransactionDialog.gameObject.activeSelf);
        Assert.Empty(user.Table<uint, long>("rentals"));
    }

    /* The top bar's button opens the tech tree screen, whose layout builds a node for the
       server's tree; the node shown as unlockable is unlocked by its button, and the screen closes
       its view again. */
    [Fact]
    public void TheTechTreeOpensAndAnUnlockableNodeIsUnlockedByItsButton()
    {
        Start();
        ShopServices.TechTree.Add(new object[] { Wheel.ID, 0, 0, 0, 1u, 0u, 0u, 0u, 0 });
        MothershipContext context;
        IContainer container = Mothership(out context);
        TechTreeScreen screen = container.Build<TechTreeScreen>();
        Assert.False(screen.IsOpen());
        Click(context, GuiScreens.TechTree);
        Assert.True(screen.IsOpen());

        IUnlockedItemsData unlocked = container.Build<IUnlockedItemsData>();
        uint[] unlockedNow = null;
        unlocked.OnNodesUnlocked += nodes => unlockedNow = nodes;
        TechTreeCubeButton node = null;
        ProgressionTests.RunUntil(() => (node = Array.Find(View<TechTreeLayout>(context).GetComponentsInChildren<TechTreeCubeButton>(), b => b.type == Wheel)) != null);
        Assert.False(unlocked.IsCubeUnlocked(Wheel));

        node.GetComponentInChildren<UIGenericButtonBroadcaster>().OnClick();

        ProgressionTests.RunUntil(() => unlockedNow != null);
        Assert.Equal(new uint[] { Wheel.ID }, unlockedNow);
        Assert.True(unlocked.IsCubeUnlocked(Wheel));
        screen.Close();
        Assert.False(screen.IsOpen());
    }

    /* The curated robot shop lists the robots on sale and shows the first; one the player
       can afford is bought after the confirmation. No click reaches it in this build: the top bar
       shows only the new shop's button, and both shop buttons open the robot shop screen, which
       MainLevel binds to the community shop; so the test enters it as its screen would. */
    [Fact]
    public void TheCuratedShopListsItsRobotsAndAnAffordableRobotIsBought()
    {
        UserStore user = Start();
        user.Set(PlayerServices.HardCurrency, 500u);
        ShopServices.RobotShopItems.Add(new object[] { 5u, 300u, "Scout", "fast", "wiki", 1u, 1u, "scout", "key", "starter", string.Empty, string.Empty, true });
        ShopServices.RobotShopItems.Add(new object[] { 6u, 900u, "Tank", "slow", "wiki", 1u, 1u, "tank", "key", "starter", string.Empty, string.Empty, true });
        ShopServices.RobotModels[5u] = new MachineModel().GetCompresesdRobotData();
        MothershipContext context;
        IContainer container = Mothership(out context);
        RobotShopController shop = container.Build<RobotShopController>();
        RobotShopView view = View<RobotShopView>(context);

        Assert.Equal(ScreenResult.Shown, shop.Enter());
        ProgressionTests.RunUntil(() => view.robotDescriptionA.text == "fast");
        Assert.Equal("300", view.buyRobotCostLabel.text);

        view.Listen(ButtonType.BeginBuyRobot);
        ProgressionTests.RunUntil(() => view.confirmDialog.gameObject.activeSelf);
        Assert.Equal("300", view.robotCostLabel.text);
        view.Listen(ButtonType.Confirm);
        ProgressionTests.RunUntil(() => user.List<PlayerIOClient.Message>("transactions").Count == 1);
        Assert.Equal(5u, user.List<PlayerIOClient.Message>("transactions")[0].GetUInt(0));
    }

    /* A robot dearer than the player's GC shows the not-enough-money dialog. */
    [Fact]
    public void ACuratedRobotDearerThanTheGcShowsNotEnoughMoney()
    {
        UserStore user = Start();
        user.Set(PlayerServices.HardCurrency, 100u);
        ShopServices.RobotShopItems.Add(new object[] { 5u, 300u, "Scout", "fast", "wiki", 1u, 1u, "scout", "key", "starter", string.Empty, string.Empty, true });
        MothershipContext context;
        IContainer container = Mothership(out context);
        RobotShopController shop = container.Build<RobotShopController>();
        RobotShopView view = View<RobotShopView>(context);
        shop.Enter();
        ProgressionTests.RunUntil(() => view.robotDescriptionA.text == "fast");

        view.Listen(ButtonType.BeginBuyRobot);
        ProgressionTests.RunUntil(() => view.notEnoughMoneyDialog.gameObject.activeSelf);

        Assert.False(view.confirmDialog.gameObject.activeSelf);
        Assert.Empty(user.List<PlayerIOClient.Message>("transactions"));
    }

    /* A robot of the community shop is picked from the list, its model view shows it, and
       it is reported with a reason, which is what the server keeps. */
    [Fact]
    public void ACommunityRobotIsPickedAndReportedWithAReason()
    {
        UserStore user = Start();
        ShopServices.CommunityRobots.Add(new object[] { 9u, "Wasp", "maker", "wasp.png", 10u, 1.0, 1.0, 0u, 0, 1u, 0L, false, true, "maker", 0L, 0u, 0u, 0u });
        ShopServices.RobotModels[9u] = new MachineModel().GetCompresesdRobotData();
        MothershipContext context;
        IContainer container = Mothership(out context);
        RobotShopCommunityListView list = View<RobotShopCommunityListView>(context);
        RobotShopModelView modelView = View<RobotShopModelView>(context);
        RobotShopScreen screen = container.Build<RobotShopScreen>();

        screen.Open();
        ProgressionTests.RunUntil(() => list.GetComponentsInChildren<RobotShopCommunityItemView>().Length == 1);
        list.Listen(new RobotShopItemBroadcaster.Notification(RobotShopItemBroadcaster.MessageType.Preview, 0u));
        ProgressionTests.RunUntil(() => modelView.nameLabel.text == "Wasp");
        Assert.True(modelView.rentButton.activeSelf);

        modelView.Listen(ButtonType.StartReportAbuse);
        Assert.True(modelView.reportAbusePanel.activeSelf);
        modelView.reportReasonInput.value = "copied";
        modelView.Listen(ButtonType.ConfirmReportAbuse);
        ProgressionTests.RunUntil(() => user.List<PlayerIOClient.Message>("reports").Count == 1);

        Assert.Equal(9u, user.List<PlayerIOClient.Message>("reports")[0].GetUInt(0));
        Assert.Equal("copied", user.List<PlayerIOClient.Message>("reports")[0].GetString(1));
    }

    /* The upload button asks the wallet, the submission dialog shows the upload cost of the
       robot's tier, and confirming it uploads the robot with its name and description. */
    [Fact]
    public void TheCurrentRobotIsUploadedWithItsNameAndDescription()
    {
        UserStore user = Start();
        user.Set(PlayerServices.SoftCurrency, 500u);
        ShopServices.CostTiers.Add(new uint[] { 1000u, 20u, 300u, 50u, 10u, 5u });
        MothershipContext context;
        Mothership(out context);
        TriggerUploadView trigger = View<TriggerUploadView>(context);
        RobotSubmissionView submission = View<RobotSubmissionView>(context);

        trigger.OnClick();
        ProgressionTests.RunUntil(() => submission.gameObject.activeSelf);
        Assert.Equal("50", submission.costLabel.text);
        Assert.True(submission.confirmButton.isEnabled);

        submission.nameInput.value = "Crab";
        submission.descriptionInput.value = "sideways";
        submission.Listen(ButtonType.Confirm);
        ProgressionTests.RunUntil(() => user.List<PlayerIOClient.Message>("uploads").Count == 1);

        Assert.Equal("Crab", user.List<PlayerIOClient.Message>("uploads")[0].GetString(1));
        Assert.Equal("sideways", user.List<PlayerIOClient.Message>("uploads")[0].GetString(2));
    }

    /* The rented robot in use is rated from the pop-up, and the rating is what the server
       keeps; the rental then counts as rated. */
    [Fact]
    public void TheRentedRobotInUseIsRated()
    {
        UserStore user = Start();
        user.Table<uint, long>("rentals")[77u] = DateTime.UtcNow.Ticks;
        MothershipContext context;
        IContainer container = Mothership(out context);
        IAmmoStore rentals = container.Build<IAmmoStore>();
        bool loaded = false;
        rentals.__n4f5c5a5c7d579bf0a8abbaad(() => loaded = true);
        rentals.__na0575947d57f22235e403bd9();
        ProgressionTests.RunUntil(() => loaded);
        GarageController garage = container.Build<GarageController>();
        garage.SelectSlot(0u, false);
        RateYourRobotController rating = container.Build<RateYourRobotController>();
        RateYourRobotPopup popup = View<RateYourRobotPopup>(context);

        rating.ShowRatingPopup();
        Assert.True(rating.IsPopupVisible());
        popup.styleScore.value = 0.8f;
        popup.combatScore.value = 0.6f;
        popup.Listen(ButtonType.Confirm);
        ProgressionTests.RunUntil(() => user.List<PlayerIOClient.Message>("ratings").Count == 1);

        PlayerIOClient.Message saved = user.List<PlayerIOClient.Message>("ratings")[0];
        Assert.Equal(77u, saved.GetUInt(0));
        Assert.Equal(4u, saved.GetUInt(1));
        Assert.Equal(3u, saved.GetUInt(2));
        ProgressionTests.RunUntil(() => rentals.__na9903f598917b89df305f062(0u).abkf());
        Assert.False(rating.IsPopupVisible());
    }
}
