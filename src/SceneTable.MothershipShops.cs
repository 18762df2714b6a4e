/*
 * The shop and economy views of the mothership scene: the wallet, the premium offers, the cube
 * depot's cart, cube layout and hover hint, the code screen with the pause menu's button that opens it, the Galaxy Cash
 * bundles and currency list, the curated and the community robot shops with their hover pop-ups and
 * transaction dialogs, the tech tree and the rating pop-up (the upload button and dialog stand
 * beside the garage). Each view starts active so that its Start binds it to its controller and
 * hides it.
 */
using Mothership;
using UnityEngine;

public static partial class SceneTable
{
    static void BuildShops(GameObject root)
    {
        GameObject walletObject = Child(root, "Wallet");
        WalletWidget wallet = walletObject.AddComponent<WalletWidget>();
        wallet.rpTotalLabel = Label(walletObject, "RpTotal");
        wallet.gcTotalLabel = Label(walletObject, "GcTotal");

        GameObject premiumObject = Child(root, "BuyPremium");
        BuyPremiumView premium = premiumObject.AddComponent<BuyPremiumView>();
        premium.confirmationDialog = Child(premiumObject, "ConfirmationDialog");
        premium.offerNameLabel = Label(premium.confirmationDialog, "OfferName");
        premium.offerCostLabel = Label(premium.confirmationDialog, "OfferCost");
        premium.notEnoughMoneyDialog = Child(premiumObject, "NotEnoughMoneyDialog");
        SignalButton(premium.confirmationDialog, "ConfirmButton", premiumObject.transform, ButtonType.Confirm);
        SignalButton(premium.confirmationDialog, "CancelButton", premiumObject.transform, ButtonType.Cancel);
        SignalButton(premium.notEnoughMoneyDialog, "CloseButton", premiumObject.transform, ButtonType.Close);
        // the offer button the view copies for each offer served
        premium.offerButton = Child(premiumObject, "OfferButton").AddComponent<UIButtonBroadcasterUInt>();
        premium.offerButton.listener = premiumObject.transform;

        GameObject depot = Child(root, "CubeDepot");
        GameObject cart = Child(depot, "Cart");
        DepotCartLayout layout = cart.AddComponent<DepotCartLayout>();
        cart.AddComponent<DepotCartListener>();
        GameObject panel = Child(cart, "Panel");
        panel.AddComponent<UISliderPanelMover>();
        layout.panel = panel.transform;
        layout.cartWidget = Child(panel, "CartRow");
        CartCubeWidget row = layout.cartWidget.AddComponent<CartCubeWidget>();
        row.cubeName = Label(layout.cartWidget, "Name");
        row.cubeSprite = Child(layout.cartWidget, "Sprite").AddComponent<UISprite>();
        row.cubeTotal = Label(layout.cartWidget, "Count");
        row.currencyTotal = Label(layout.cartWidget, "Total");
        row.currencySprite = Child(layout.cartWidget, "Currency").AddComponent<UISprite>();
        Child(layout.cartWidget, "Remove").AddComponent<UIAddToCartButton>();
        layout.totalsWidget = Child(panel, "TotalRow");
        CartTotalWidget total = layout.totalsWidget.AddComponent<CartTotalWidget>();
        total.titleLabel = Label(layout.totalsWidget, "Title");
        total.totalLabel = Label(layout.totalsWidget, "Total");
        total.currencySprite = Child(layout.totalsWidget, "Currency").AddComponent<UISprite>();
        layout.buyButton = Child(cart, "BuyButton").AddComponent<UIButton>();
        UIProcessCartButton process = layout.buyButton.gameObject.AddComponent<UIProcessCartButton>();
        process.cartLayoutListener = cart.transform;
        process.confirmPurchasePanel = Child(depot, "ConfirmPurchasePanel");
        GameObject depotLayoutObject = Child(depot, "Layout");
        CubeDepotLayout depotLayout = depotLayoutObject.AddComponent<CubeDepotLayout>();
        depotLayout.cubeWidgetSize = new Vector2(150f, 150f);
        depotLayout.spacing = 20f;
        depotLayout.slider = Child(depotLayoutObject, "Slider").AddComponent<UISlider>();
        depotLayout.panel = Child(depotLayoutObject, "Panel");
        depotLayout.panel.AddComponent<UIPanel>();
        depotLayout.panel.AddComponent<UISliderPanelMover>();
        depotLayout.cubeWidget = Child(depotLayout.panel, "CubeWidget");
        DepotCubeButton depotCube = depotLayout.cubeWidget.AddComponent<DepotCubeButton>();
        depotCube.nameLabel = Label(depotLayout.cubeWidget, "Name");
        depotCube.softCurrencyLabel = Label(depotLayout.cubeWidget, "SoftCurrency");
        depotCube.hardCurrencyLabel = Label(depotLayout.cubeWidget, "HardCurrency");
        depotCube.numberOwnesLabel = Label(depotLayout.cubeWidget, "Count");
        depotCube.cubeSprite = Child(depotLayout.cubeWidget, "Sprite").AddComponent<UISprite>();
        depotCube.rpButton = CartButton(depotLayout.cubeWidget, "RpButton", cart.transform, CurrencyType.SC);
        depotCube.gcButton = CartButton(depotLayout.cubeWidget, "GcButton", cart.transform, CurrencyType.HC);
        depotCube.sellButton = CartButton(depotLayout.cubeWidget, "SellButton", cart.transform, CurrencyType.SellSC);
        depotCube.newCubeSpriteGobj = Child(depotLayout.cubeWidget, "New");
        depotCube.newCubeSpriteGobj.SetActive(false);
        GameObject depotCategories = Child(depotLayoutObject, "Categories");
        depotLayout.toggleButtonGroup = depotCategories.AddComponent<UIToggleButtonGroup>();
        CategoryButtons(depotCategories, depotLayoutObject.transform);
        GameObject hintObject = Child(depot, "HintPopup");
        hintObject.AddComponent<UIAnchor>().uiCamera = Child(hintObject, "UICamera").AddComponent<Camera>();
        UIDepotHintPopup hint = hintObject.AddComponent<UIDepotHintPopup>();
        hint.panel = Child(hintObject, "Panel").AddComponent<UIPanel>();
        hint.arrowPanel = Child(hintObject, "Arrow").AddComponent<UIPanel>();
        Widgets(hint);
        // Added after the cart and the layout, so that they are bound before the depot hides itself.
        depot.AddComponent<CubeDepot>();

        GameObject codeObject = Child(root, "CodeScreen");
        EnterCodeScreen code = codeObject.AddComponent<EnterCodeScreen>();
        code.codeInput = Child(codeObject, "CodeInput").AddComponent<UIInput>();
        code.confirmation = Child(codeObject, "Confirmation");
        SignalButton(codeObject, "ConfirmButton", codeObject.transform, ButtonType.Confirm);
        ScreenButton(root.GetComponentInChildren<PauseMenuWidgetMothership>(true).gameObject, "EnterCodeButton", GuiScreens.EnterCodeScreen);

        GameObject cashObject = Child(root, "GalaxyCash");
        cashObject.AddComponent<GalaxyCashView>();
        Child(cashObject, "BundleButton").AddComponent<UICurrencyBundleSelectionButton>().listener = cashObject.transform;
        GameObject currencyObject = Child(cashObject, "CurrencyList");
        UIPopupList currencyList = currencyObject.AddComponent<UIPopupList>();
        currencyList.items.AddRange(System.Enum.GetNames(typeof(RealMoneyCurrency)));
        UICurrencyTypeSelectionButton currencyButton = currencyObject.AddComponent<UICurrencyTypeSelectionButton>();
        currencyButton.listener = cashObject.transform;
        EventDelegate.Add(currencyList.onChange, currencyButton.OnValueChange);

        GameObject shopObject = Child(root, "RobotShop");
        RobotShopView shop = shopObject.AddComponent<RobotShopView>();
        shop.robotDescriptionA = Label(shopObject, "DescriptionA");
        shop.robotDescriptionB = Label(shopObject, "DescriptionB");
        shop.robotGC = Label(shopObject, "GC");
        shop.starterPackLabel = Label(shopObject, "StarterPack");
        shop.spriteGC = Child(shopObject, "SpriteGC").AddComponent<UISprite>();
        shop.confirmDialog = Child(shopObject, "ConfirmDialog").AddComponent<UIPanel>();
        shop.robotCostLabel = Label(shop.confirmDialog.gameObject, "Cost");
        shop.notEnoughMoneyDialog = Child(shopObject, "NotEnoughMoneyDialog").AddComponent<UIPanel>();
        SignalButton(shop.confirmDialog.gameObject, "ConfirmButton", shopObject.transform, ButtonType.Confirm);
        SignalButton(shop.confirmDialog.gameObject, "CancelButton", shopObject.transform, ButtonType.Cancel);
        SignalButton(shop.notEnoughMoneyDialog.gameObject, "CancelButton", shopObject.transform, ButtonType.Cancel);
        shop.confirmDialog.gameObject.SetActive(false);
        shop.notEnoughMoneyDialog.gameObject.SetActive(false);
        shop.buyRobotButton = Child(shopObject, "BuyButton").AddComponent<UIButton>();
        shop.buyRobotButton.gameObject.AddComponent<UIGenericButtonBroadcaster>();
        shop.buyRobotButtonLabel = Label(shop.buyRobotButton.gameObject, "Label");
        shop.buyRobotCostLabel = Label(shop.buyRobotButton.gameObject, "Cost");
        shop.featureRosetteObj = Child(shopObject, "FeatureRosette").AddComponent<BoxCollider>();
        shop.featureRosetteLabel = Label(shop.featureRosetteObj.gameObject, "Label");
        shop.itemListGameObject = Child(Child(shopObject, "ItemList"), "Item");
        RobotShopItemView item = shop.itemListGameObject.AddComponent<RobotShopItemView>();
        item.buttonBroadcaster = shop.itemListGameObject.AddComponent<UIButtonBroadcasterUInt>();
        item.buttonBroadcaster.listener = shopObject.transform;
        item.bigLabel = Label(shop.itemListGameObject, "BigLabel");
        item.smallLabel = Label(shop.itemListGameObject, "SmallLabel");
        item.bigLabelTitle = Label(shop.itemListGameObject, "BigLabelTitle");
        item.smallLabelTitle = Label(shop.itemListGameObject, "SmallLabelTitle");
        item.bigx2Label = Label(shop.itemListGameObject, "BigX2");
        item.smallx2Label = Label(shop.itemListGameObject, "SmallX2");
        item.robotNameLabel = Label(shop.itemListGameObject, "RobotName");
        item.robotRatingLabel = Label(shop.itemListGameObject, "RobotRating");
        item.smallThumbnail = Child(shop.itemListGameObject, "SmallThumbnail").AddComponent<UISprite>();
        item.bigThumbnail = Child(shop.itemListGameObject, "BigThumbnail").AddComponent<UISprite>();

        GameObject communityObject = Child(root, "CommunityShop");
        RobotShopShowroomView showroom = Child(communityObject, "Showroom").AddComponent<RobotShopShowroomView>();
        GameObject listObject = Child(communityObject, "List");
        RobotShopCommunityListView list = listObject.AddComponent<RobotShopCommunityListView>();
        list.sortFilter = Filter(listObject, "SortFilter");
        list.movementFilter = Filter(listObject, "MovementFilter");
        list.weaponFilter = Filter(listObject, "WeaponFilter");
        list.costFilter = Filter(listObject, "CostFilter");
        list.itemTemplate = Child(listObject, "Item");
        RobotShopCommunityItemView entry = list.itemTemplate.AddComponent<RobotShopCommunityItemView>();
        entry.nameLabel = Label(list.itemTemplate, "Name");
        entry.robotRankingLabel = Label(list.itemTemplate, "Ranking");
        entry.thumbnail = Child(list.itemTemplate, "Thumbnail").AddComponent<UITexture>();
        entry.lockedRoot = Child(list.itemTemplate, "Locked");
        list.itemTemplate.AddComponent<RobotShopItemBroadcaster>().messageType = RobotShopItemBroadcaster.MessageType.Preview;
        list.showMoreButton = Child(listObject, "ShowMore");
        list.earningButton = Child(listObject, "Earnings").AddComponent<UIButton>();
        Signal(list.earningButton.gameObject, listObject.transform, ButtonType.ClaimCommunityShopEarnings);
        list.firstEarningsLabel = Label(list.earningButton.gameObject, "First");
        list.secondEarningsLabel = Label(list.earningButton.gameObject, "Second");
        list.collectedEarningsPopup = Child(listObject, "CollectedEarnings");
        list.collectedEarningsPopup.SetActive(false);
        list.collectedEarningsLabels = new UILabel[] { Label(list.collectedEarningsPopup, "First"), Label(list.collectedEarningsPopup, "Second"), Label(list.collectedEarningsPopup, "Third"), Label(list.collectedEarningsPopup, "Fourth") };
        GameObject modelObject = Child(communityObject, "Model");
        RobotShopModelView model = modelObject.AddComponent<RobotShopModelView>();
        model.nameLabel = Label(modelObject, "Name");
        model.creatorLabel = Label(modelObject, "Creator");
        model.robotRankingLabel = Label(modelObject, "Ranking");
        model.rentButton = Child(modelObject, "RentButton");
        model.removeSubmissionButton = Child(modelObject, "RemoveSubmissionButton");
        model.reportAbusePanel = Child(modelObject, "ReportAbuse");
        model.reportReasonInput = Child(model.reportAbusePanel, "Reason").AddComponent<UIInput>();
        Signal(model.rentButton, modelObject.transform, ButtonType.BeginRentRobot);
        Signal(model.removeSubmissionButton, modelObject.transform, ButtonType.RemovePlayerShopSubmission);
        SignalButton(modelObject, "ReportButton", modelObject.transform, ButtonType.StartReportAbuse);
        SignalButton(model.reportAbusePanel, "ConfirmButton", modelObject.transform, ButtonType.ConfirmReportAbuse);
        // Added after the list and the model view, so that they are bound before the shop hides them.
        RobotShopMainView main = communityObject.AddComponent<RobotShopMainView>();
        main.showroomView = showroom;
        main.modelView = model;
        // The hover pop-ups of the curated and the community lists, which show the hovered robot.
        GameObject popUps = Child(root, "RobotShopPopUps");
        RobotShopPopUpTrigger trigger = popUps.AddComponent<RobotShopPopUpTrigger>();
        Widgets(trigger);
        trigger.fastTrackContainer = shop.itemListGameObject.transform.parent.gameObject.AddComponent<UIPanel>();
        trigger.communityContainer = listObject.AddComponent<UIPanel>();
        trigger.fastTrackContentPanel = Child(popUps, "FastTrack").AddComponent<UIPanel>();
        trigger.fastTrackArrowPanel = Child(popUps, "FastTrackArrow").AddComponent<UIPanel>();
        trigger.communityContentPanel = Child(popUps, "Community").AddComponent<UIPanel>();
        trigger.communityArrowPanel = Child(popUps, "CommunityArrow").AddComponent<UIPanel>();
        trigger.fastTrackItemView = trigger.fastTrackContentPanel.gameObject.AddComponent<RobotShopPopUpFastTrackItemView>();
        Widgets(trigger.fastTrackItemView);
        trigger.communityItemView = trigger.communityContentPanel.gameObject.AddComponent<RobotShopPopUpCommunityItemView>();
        Widgets(trigger.communityItemView);
        trigger.communityItemView.styleRating = Rating(trigger.communityContentPanel.gameObject, "StyleRating");
        trigger.communityItemView.combatRating = Rating(trigger.communityContentPanel.gameObject, "CombatRating");

        GameObject dialogs = Child(root, "RobotShopTransactions");
        RobotShopTransactionView transactions = dialogs.AddComponent<RobotShopTransactionView>();
        transactions.transactionDialog = Dialog<ConfirmTransactionDialog>(dialogs, "Confirm");
        transactions.transactionDialog.priceLabel = Label(transactions.transactionDialog.gameObject, "Price");
        transactions.rentTransactionDialog = Dialog<ConfirmRentDialog>(dialogs, "ConfirmRent");
        transactions.rentTransactionDialog.priceLabel = Label(transactions.rentTransactionDialog.gameObject, "Price");
        transactions.rentRenewTransactionDialog = Dialog<ConfirmRentDialog>(dialogs, "ConfirmRenew");
        transactions.rentRenewTransactionDialog.priceLabel = Label(transactions.rentRenewTransactionDialog.gameObject, "Price");
        transactions.notEnoughMoneyDialog = Dialog<NotEnoughMoneyDialog>(dialogs, "NotEnoughMoney");
        transactions.notEnoughMoneyDialog.priceLabel = Label(transactions.notEnoughMoneyDialog.gameObject, "Price");
        transactions.notEnoughRPDialog = Dialog<NotEnoughRPDialog>(dialogs, "NotEnoughRP");
        transactions.notEnoughRPDialog.priceLabel = Label(transactions.notEnoughRPDialog.gameObject, "Price");
        transactions.rentalExpiredDialog = Dialog<RentalExpiredDialog>(dialogs, "RentalExpired");
        transactions.rentalExpiredDialog.renewButton = Child(transactions.rentalExpiredDialog.gameObject, "Renew");
        transactions.rentalExpiredDialog.buyButton = Child(transactions.rentalExpiredDialog.gameObject, "Buy");
        transactions.rentalExpiredDialog.dateLabel = Label(transactions.rentalExpiredDialog.gameObject, "Date");
        transactions.deleteRentalDialog = Dialog<DeleteRentalDialog>(dialogs, "DeleteRental");
        transactions.deleteRentalDialog.dateLabel = Label(transactions.deleteRentalDialog.gameObject, "Date");
        Signal(transactions.rentalExpiredDialog.renewButton, dialogs.transform, ButtonType.BeginRenewRental);
        Signal(transactions.rentalExpiredDialog.buyButton, dialogs.transform, ButtonType.BeginBuyCommunityItem);
        foreach (MonoBehaviour dialog in new MonoBehaviour[] { transactions.transactionDialog, transactions.rentTransactionDialog, transactions.rentRenewTransactionDialog, transactions.deleteRentalDialog })
        {
            SignalButton(dialog.gameObject, "ConfirmButton", dialogs.transform, ButtonType.Confirm);
            SignalButton(dialog.gameObject, "CancelButton", dialogs.transform, ButtonType.Cancel);
        }
        foreach (MonoBehaviour dialog in new MonoBehaviour[] { transactions.notEnoughMoneyDialog, transactions.notEnoughRPDialog, transactions.rentalExpiredDialog })
        {
            SignalButton(dialog.gameObject, "CloseButton", dialogs.transform, ButtonType.Close);
        }

        GameObject treeObject = Child(root, "TechTree");
        treeObject.AddComponent<TechTree>();
        GameObject layoutObject = Child(treeObject, "Layout");
        layoutObject.AddComponent<UIPanel>();
        layoutObject.AddComponent<UIScrollView>();
        TechTreeLayout treeLayout = layoutObject.AddComponent<TechTreeLayout>();
        treeLayout.panel = layoutObject;
        treeLayout.hexagonRadiusSprite = Child(layoutObject, "HexagonRadius").AddComponent<UISprite>();
        treeLayout.hexagonSensibleAreaSprite = Child(layoutObject, "HexagonSensibleArea").AddComponent<UISprite>();
        treeLayout.startHexTemplate = Child(layoutObject, "StartHex");
        treeLayout.deadHexTemplate = Child(layoutObject, "DeadHex");
        GameObject node = Child(layoutObject, "Node");
        treeLayout.cubeWidget = node;
        TechTreeCubeButton cubeButton = node.AddComponent<TechTreeCubeButton>();
        cubeButton.unlockableState = TechTreeState(node, "Unlockable", true);
        cubeButton.lockedState = TechTreeState(node, "Locked", false);
        cubeButton.nonPremiumState = TechTreeState(node, "NonPremium", false);
        cubeButton.purchasedState = TechTreeState(node, "Purchased", false);
        cubeButton.playerLevelLockedState = TechTreeState(node, "PlayerLevelLocked", false);

        GameObject ratingObject = Child(root, "RateYourRobot");
        RateYourRobotPopup rating = ratingObject.AddComponent<RateYourRobotPopup>();
        rating.robotNameLabel = Label(ratingObject, "RobotName");
        rating.thumbnail = Child(ratingObject, "Thumbnail").AddComponent<UITexture>();
        rating.styleScore = Child(ratingObject, "Style").AddComponent<UISlider>();
        rating.combatScore = Child(ratingObject, "Combat").AddComponent<UISlider>();
    }

    static UILabel Label(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<UILabel>();
    }

    /* A depot entry's button that puts its cube in the cart, bought or sold in the given currency. */
    static GameObject CartButton(GameObject parent, string name, Transform cart, CurrencyType currency)
    {
        UIAddToCartButton button = Child(parent, name).AddComponent<UIAddToCartButton>();
        button.listener = cart;
        button.currencyType = currency;
        return button.gameObject;
    }

    /* A rating's row of stars, one for each point of the rating pop-up's top score. */
    static RobotShopRating Rating(GameObject parent, string name)
    {
        RobotShopRating rating = Child(parent, name).AddComponent<RobotShopRating>();
        rating.Stars = new System.Collections.Generic.List<UISprite>();
        for (int i = 0; i < 5; i++)
        {
            rating.Stars.Add(Child(rating.gameObject, "Star").AddComponent<UISprite>());
        }
        return rating;
    }

    static RobotShopFilterView Filter(GameObject parent, string name)
    {
        GameObject filter = Child(parent, name);
        filter.AddComponent<UIPopupList>();
        return filter.AddComponent<RobotShopFilterView>();
    }

    static T Dialog<T>(GameObject parent, string name) where T : MonoBehaviour
    {
        GameObject dialog = Child(parent, name);
        dialog.SetActive(false);
        return dialog.AddComponent<T>();
    }

    /* A state of a tech tree node: a hidden template the node copies; the unlockable one's button
       unlocks the node. */
    static GameObject TechTreeState(GameObject parent, string name, bool unlock)
    {
        GameObject state = Child(parent, name);
        state.SetActive(false);
        TechTreeItemState item = state.AddComponent<TechTreeItemState>();
        item.nameLabel = Label(state, "Name");
        item.cubeSprite = Child(state, "Sprite").AddComponent<UISprite>();
        item.buttonLabel = Label(state, "ButtonLabel");
        item.premiumCountdown = Label(state, "PremiumCountdown");
        item.techPointsTierView = Label(state, "TechPoints");
        item.playerLevelRequired = Label(state, "PlayerLevel");
        if (unlock)
        {
            state.AddComponent<UIGenericButtonBroadcaster>().buttonType = ButtonType.UnlockTechTreeNode;
        }
        return state;
    }
}
