/*
 * The mothership scene: the mothership context and the views its code is handed.
 */
using System.Reflection;
using Mothership;
using UnityEngine;

public static partial class SceneTable
{
    static partial void RegisterMothership()
    {
        EngineHost.RegisterScene(LoadingSequence.LevelSceneName, BuildMothership);
        SceneTable.Starts["mothership"] = LoadingSequence.LevelSceneName;
    }

    /* The mothership context with the views the mothership's code is handed: the top bar with its
       screen buttons, the pause menu, the welcome screen, the game mode dialogue (with its practice button), the garage view with its slot templates and slot name label,
       the hangar props, the robot upload button and dialogue, the player's level, the level-up,
       rewards (with the hero bonuses and the range pop-up), player stats and league panels, the UI camera, the garage camera with its limits and image-effect quality, the info dialogue and the prefabs the code builds by name (the loading
       screens and the error dialogue), registered through the LoadingScreenSelector. */
    static void BuildMothership()
    {
        GameObject root = new GameObject("Mothership");
        InputManager(root);
        root.AddComponent<MothershipContext>();

        GameObject prefabs = Child(root, "Prefabs");
        LoadingScreenSelector selector = prefabs.AddComponent<LoadingScreenSelector>();
        GameObject startLoading = Child(prefabs, StringResolver.ResolveString(85315268));
        startLoading.AddComponent<GenericLoadingScreen>().label = Child(startLoading, "Label").AddComponent<UILabel>();
        GameObject spinner = Child(prefabs, StringResolver.ResolveString(85320435));
        GenericLoadingScreen spinnerScreen = spinner.AddComponent<GenericLoadingScreen>();
        spinnerScreen.label = Child(spinner, "Label").AddComponent<UILabel>();
        spinnerScreen.slider = Child(spinner, "Slider").AddComponent<UISlider>();
        GameObject errorDialog = ErrorDialogue(prefabs, StringResolver.ResolveString(85312979));
        selector.loadingScreens = new GameObject[] { startLoading, spinner, errorDialog };
        startLoading.SetActive(false);
        spinner.SetActive(false);

        GameObject topBarObject = Child(root, "TopBar");
        topBarObject.AddComponent<Animation>();
        TopBar topBar = topBarObject.AddComponent<TopBar>();
        topBar.menuTab = Child(topBarObject, "MenuTab").AddComponent<UIPanel>();
        topBar.buttonBar = Child(topBarObject, "ButtonBar").AddComponent<UIPanel>();
        topBar.toggleButtonGroup = topBar.buttonBar.transform;
        topBar.testZoneButton = ScreenButton(topBar.buttonBar.gameObject, "TestZoneButton", GuiScreens.TestMode);
        topBar.cubeSelectorButton = ScreenButton(topBar.buttonBar.gameObject, "CubeSelectorButton", GuiScreens.CubeSelector);
        topBar.cubeDepotButton = ScreenButton(topBar.buttonBar.gameObject, "CubeDepotButton", GuiScreens.CubeDepot);
        topBar.techTreeButton = ScreenButton(topBar.buttonBar.gameObject, "TechTreeButton", GuiScreens.TechTree);
        topBar.socialButton = ScreenButton(topBar.buttonBar.gameObject, "SocialButton", GuiScreens.Social);
        topBar.premiumButton = ScreenButton(topBar.buttonBar.gameObject, "PremiumButton", GuiScreens.BuyPremium);
        topBar.galaxyCashButton = ScreenButton(topBar.buttonBar.gameObject, "GalaxyCashButton", GuiScreens.GalaxyCash);
        topBar.shopButton = ScreenButton(topBar.buttonBar.gameObject, "ShopButton", GuiScreens.RobotShop);
        topBar.newShopButton = ScreenButton(topBar.buttonBar.gameObject, "NewShopButton", GuiScreens.RobotShop);
        topBar.buildButton = ScreenButton(topBar.buttonBar.gameObject, "BuildButton", GuiScreens.BuildMode);
        topBar.buildButton.AddComponent<UIButton>();
        topBar.fightButton = ScreenButton(topBar.buttonBar.gameObject, "FightButton", GuiScreens.EnterPlanetDialogue);
        topBar.driveButton = ScreenButton(topBar.buttonBar.gameObject, "DriveButton", GuiScreens.Garage);
        topBar.playerStatsButton = ScreenButton(topBar.buttonBar.gameObject, "PlayerStatsButton", GuiScreens.PlayerStatsScreen);
        topBar.leagueActiveButton = ScreenButton(topBar.buttonBar.gameObject, "LeagueActiveButton", GuiScreens.LeagueScreen);
        topBar.leagueInactiveButton = Child(topBar.buttonBar.gameObject, "LeagueInactiveButton");
        topBar.settingsButton = Child(topBarObject, "SettingsButton").AddComponent<UIPanel>();
        ScreenButton(topBar.settingsButton.gameObject, "PauseButton", GuiScreens.PauseMenu);

        GameObject pauseObject = Child(root, "PauseMenu");
        PauseMenuWidgetMothership pauseMenu = pauseObject.AddComponent<PauseMenuWidgetMothership>();
        pauseMenu.confirmQuitDialog = Child(pauseObject, "ConfirmQuitDialog");
        SignalButton(pauseObject, "QuitButton", pauseObject.transform, ButtonType.QuitGame);
        SignalButton(pauseMenu.confirmQuitDialog, "ConfirmButton", pauseObject.transform, ButtonType.Confirm);
        SignalButton(pauseMenu.confirmQuitDialog, "CancelButton", pauseObject.transform, ButtonType.Cancel);

        GameObject welcome = Child(root, "WelcomeScreen");
        welcome.AddComponent<WelcomeScreen>();
        SignalButton(welcome, "PlayButton", welcome.transform, ButtonType.EnteBattle);
        SignalButton(welcome, "CloseButton", welcome.transform, ButtonType.Close);

        GameObject planetObject = Child(root, "EnterPlanetDialogue");
        EnterPlanetDialogue planet = planetObject.AddComponent<EnterPlanetDialogue>();
        planet.battleOnlineButton = Child(planetObject, "BattleOnlineButton").AddComponent<UIButton>();
        planet.classicButton = Child(planetObject, "ClassicButton").AddComponent<UIButton>();
        planet.pitButton = Child(planetObject, "PitButton").AddComponent<UIButton>();
        planet.rankedButton = Child(planetObject, "RankedButton").AddComponent<UIButton>();
        planet.messageLabel = Child(planetObject, "Message").AddComponent<UILabel>();
        ScreenButton(planetObject, "PracticeButton", GuiScreens.PracticeMode);
        planetObject.SetActive(false);

        GameObject garageObject = Child(root, "Garage");
        garageObject.AddComponent<UIToggleLabelGroup>();
        GarageView garage = garageObject.AddComponent<GarageView>();
        garage.garageSlotRoot = Child(garageObject, "Slots");
        garage.garageSlotObject = Slot(garage.garageSlotRoot, "GarageSlot", garageObject.transform);
        garage.rentalSlotObject = Slot(garage.garageSlotRoot, "RentalSlot", garageObject.transform);
        garage.buyRentalSlotObject = Child(garage.garageSlotRoot, "BuyRentalSlot");
        RandomRentalSlot rentalOffer = garage.buyRentalSlotObject.AddComponent<RandomRentalSlot>();
        rentalOffer.nameLabel = Child(garage.buyRentalSlotObject, "Name").AddComponent<UILabel>();
        rentalOffer.rentalPriceLabels = new UILabel[] { Child(garage.buyRentalSlotObject, "Price").AddComponent<UILabel>() };
        rentalOffer.thumbnail = Child(garage.buyRentalSlotObject, "Thumbnail").AddComponent<UITexture>();
        garage.buyNewGarageSlotObject = Child(garage.garageSlotRoot, "BuyGarageSlot");
        garage.buyNewGarageSlotObject.AddComponent<NewGarageButton>().newGaragePriceLabel = new UILabel[] { Child(garage.buyNewGarageSlotObject, "Price").AddComponent<UILabel>() };
        Signal(garage.buyNewGarageSlotObject, garageObject.transform, ButtonType.Purchase);
        garage.dismantleBtn = Child(garageObject, "DismantleButton");
        garage.renewRobotBtn = Child(garageObject, "RenewRobotButton");
        garage.buyRobotBtn = Child(garageObject, "BuyRobotButton");
        garage.deleteRentalBtn = Child(garageObject, "DeleteRentalButton");
        Signal(garage.renewRobotBtn, garageObject.transform, ButtonType.BeginRenewRental);
        Signal(garage.buyRobotBtn, garageObject.transform, ButtonType.BeginBuyCommunityItem);
        Signal(garage.deleteRentalBtn, garageObject.transform, ButtonType.DeleteRentalItem);
        garage.confirmDialog = Child(garageObject, "ConfirmDialog").AddComponent<UIPanel>();
        garage.notEnoughMoneyDialog = Child(garageObject, "NotEnoughMoneyDialog").AddComponent<UIPanel>();
        SignalButton(garage.confirmDialog.gameObject, "ConfirmButton", garageObject.transform, ButtonType.Confirm);
        SignalButton(garage.confirmDialog.gameObject, "CancelButton", garageObject.transform, ButtonType.Cancel);
        SignalButton(garage.notEnoughMoneyDialog.gameObject, "CloseButton", garageObject.transform, ButtonType.Cancel);
        garage.garageSlotCostLabel = Child(garage.confirmDialog.gameObject, "Cost").AddComponent<UILabel>();
        garage.currentGarageNameLabel = Child(garageObject, "RobotName").AddComponent<UILabel>();
        garage.currentRobotRatingLabel = Child(garageObject, "RobotRating").AddComponent<UILabel>();
        garage.currentNumberCubesLabel = Child(garageObject, "NumberCubes").AddComponent<UILabel>();
        garage.countdownLabel = Child(garageObject, "RentalCountdown").AddComponent<UILabel>();
        garage.bayNumberLabel = Child(garageObject, "BayNumber").AddComponent<UILabel>();
        GameObject slotName = Child(garageObject, "SlotName");
        slotName.AddComponent<UILabel>();
        slotName.AddComponent<CurrentGarageSlotNameWidget>();
        GameObject nameInput = Child(garageObject, "RobotNameInput");
        garage.robotNameInput = nameInput.AddComponent<UIInput>();
        garage.robotNameInput.label = Child(nameInput, "Label").AddComponent<UILabel>();
        nameInput.AddComponent<UIEventListener>();
        nameInput.AddComponent<UIButton>();
        EventDelegate.Add(garage.robotNameInput.onSubmit, garage.OnRobotNameChange);
        garage._slider = Child(garageObject, "Slider").AddComponent<UISlider>();
        garage._sliderPanel = garage._slider.gameObject.AddComponent<UISliderPanelMover>();
        garage._sliderPanel.slider = garage._slider;

        GameObject hangar = Child(root, "Hangar");
        MothershipPropActivator props = hangar.AddComponent<MothershipPropActivator>();
        props.garageProp = Child(hangar, "GarageProp");
        props.ownedBayProp = Child(props.garageProp, "OwnedBay");
        props.rentalBayProp = Child(props.garageProp, "RentalBay");
        props.garageNameLabel = Child(props.garageProp, "NamePlate").AddComponent<UILabel>();
        props.bayNumberLabel = Child(props.garageProp, "BayNumber").AddComponent<UILabel>();
        props.robotShopProp = Child(hangar, "RobotShopProp");
        props.robotShopPremiumSign = Child(props.robotShopProp, "PremiumSign");
        props.robotShopNameLabel = Child(props.robotShopProp, "NamePlate").AddComponent<UILabel>();
        props.robotShopProp.SetActive(false);

        GameObject upload = Child(root, "RobotUpload");
        TriggerUploadView trigger = upload.AddComponent<TriggerUploadView>();
        trigger.button = Button(upload, "UploadButton", trigger.OnClick);
        GameObject submissionObject = Child(upload, "SubmissionDialog");
        RobotSubmissionView submission = submissionObject.AddComponent<RobotSubmissionView>();
        submission.nameInput = Child(submissionObject, "NameInput").AddComponent<UIInput>();
        submission.descriptionInput = Child(submissionObject, "DescriptionInput").AddComponent<UIInput>();
        submission.thumbnail = Child(submissionObject, "Thumbnail").AddComponent<UITexture>();
        submission.firstTierValueLabel = Child(submissionObject, "FirstTierValue").AddComponent<UILabel>();
        submission.secondTierValueLabel = Child(submissionObject, "SecondTierValue").AddComponent<UILabel>();
        submission.costLabel = Child(submissionObject, "Cost").AddComponent<UILabel>();
        submission.confirmButton = Child(submissionObject, "ConfirmButton").AddComponent<UIButton>();
        Signal(submission.confirmButton.gameObject, submissionObject.transform, ButtonType.Confirm);

        Child(root, "UI Camera").AddComponent<Camera>().gameObject.AddComponent<UICamera>();
        GameObject garageCamera = Child(root, "Main Camera");
        garageCamera.tag = "MainCamera";
        garageCamera.AddComponent<Camera>();
        garageCamera.AddComponent<CameraPreviewView>();
        // One image-effect setting for each quality level of the settings screen's list.
        garageCamera.AddComponent<ImageEffectsQualitySetter>().qualityLevelSettings = new ImageFXQSetting[] { new ImageFXQSetting(), new ImageFXQSetting(), new ImageFXQSetting(), new ImageFXQSetting(), new ImageFXQSetting(), new ImageFXQSetting() };

        Child(topBarObject, "PlayerLevel").AddComponent<HUDPlayerLevelUpdater>().playerLevelValueLabel = Child(topBarObject, "PlayerLevelValue").AddComponent<UILabel>();
        Widgets(Child(root, "LevelUp").AddComponent<LevelUpMothershipWidget>());
        GameObject rewards = Child(root, "LevelRewards");
        LevelRewardsWidget rewardsWidget = rewards.AddComponent<LevelRewardsWidget>();
        Clips(rewards, rewardsWidget.openingAnimationName, rewardsWidget.closingAnimationName);
        Widgets(rewardsWidget);
        GameObject heroBonuses = Child(root, "HeroBonusesRewards");
        HeroBonusesRewardsWidget heroWidget = heroBonuses.AddComponent<HeroBonusesRewardsWidget>();
        Clips(heroBonuses, heroWidget.openingAnimationName, heroWidget.closingAnimationName);
        Widgets(heroWidget);
        heroBonuses.SetActive(false);
        GameObject rangeUp = Child(root, "RangeUp");
        RangeUpWidget rangeWidget = rangeUp.AddComponent<RangeUpWidget>();
        Clips(rangeUp, rangeWidget.openingAnimationName, rangeWidget.closingAnimationName);
        Widgets(Child(root, "PlayerStats").AddComponent<PlayerStatsScreen>());
        Child(root, "League").AddComponent<LeagueScreen>();

        GameObject info = Child(root, "InfoDialogue");
        GenericInfoDialogue infoDialogue = info.AddComponent<GenericInfoDialogue>();
        infoDialogue.headerLabel = Child(info, "Header").AddComponent<UILabel>();
        infoDialogue.bodyLabel = Child(info, "Body").AddComponent<UILabel>();
        infoDialogue.okButtonLabel = Child(Button(info, "OkButton", infoDialogue.OnOkClicked).gameObject, "Label").AddComponent<UILabel>();
        infoDialogue.cancelButton = Button(info, "CancelButton", infoDialogue.OnCancelClicked).gameObject;
        infoDialogue.cancelButtonLabel = Child(infoDialogue.cancelButton, "Label").AddComponent<UILabel>();

        BuildShops(root);
        BuildSettings(root);
        BuildBuildMode(root);
        BuildSocial(root);
    }

    /* Each GameObject and widget field of a view, its own child object, as the view's panel holds them. */
    static void Widgets(MonoBehaviour view)
    {
        foreach (FieldInfo field in view.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(view, Child(view.gameObject, field.Name));
            }
            else if (typeof(UIWidget).IsAssignableFrom(field.FieldType))
            {
                field.SetValue(view, Child(view.gameObject, field.Name).AddComponent(field.FieldType));
            }
        }
    }

    /* A button that opens (or toggles) a screen, as the top bar's buttons do. */
    static GameObject ScreenButton(GameObject parent, string name, GuiScreens screen)
    {
        GameObject button = Child(parent, name);
        UIDisplayScreenListener listener = button.AddComponent<UIDisplayScreenListener>();
        listener.screenToDisplay = screen;
        listener.inputType = GuiInputType.Toggle;
        return button;
    }

    /* A slot template of the garage's slot bar; its button sends its place in the bar to the view,
       its toggle shows it selected. */
    static GameObject Slot(GameObject parent, string name, Transform view)
    {
        GameObject slotObject = Child(parent, name);
        GarageSlot slot = slotObject.AddComponent<GarageSlot>();
        slot.buttonBroadcaster = slotObject.AddComponent<UIButtonBroadcasterUInt>();
        slot.buttonBroadcaster.listener = view;
        slot.bigLabel = Child(slotObject, "BigLabel").AddComponent<UILabel>();
        slot.smallLabel = Child(slotObject, "SmallLabel").AddComponent<UILabel>();
        slot.bigLabelTitle = Child(slotObject, "BigLabelTitle").AddComponent<UILabel>();
        slot.smallLabelTitle = Child(slotObject, "SmallLabelTitle").AddComponent<UILabel>();
        slot.robotNameLabel = Child(slotObject, "RobotName").AddComponent<UILabel>();
        slot.bigx2Label = Child(slotObject, "BigX2").AddComponent<UILabel>();
        slot.smallx2Label = Child(slotObject, "SmallX2").AddComponent<UILabel>();
        slot.robotRankingLabel = Child(slotObject, "RobotRanking").AddComponent<UILabel>();
        slot.robotRankingRolloverLabel = Child(slotObject, "RobotRankingRollover").AddComponent<UILabel>();
        slot.thumbnail = Child(slotObject, "Thumbnail").AddComponent<UITexture>();
        UIToggleButtonBroadcaster toggle = Child(slotObject, "Toggle").AddComponent<UIToggleButtonBroadcaster>();
        toggle.toggleObject = Child(toggle.gameObject, "Selected");
        toggle.gameObject.AddComponent<UIButton>().tweenTarget = toggle.toggleObject;
        return slotObject;
    }
}
