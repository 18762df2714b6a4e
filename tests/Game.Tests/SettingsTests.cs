/*
 * The settings jobs: the settings screen, rebinding the controls, hints and the info
 * dialog, the server's notices and telemetry. The screens are reached through
 * the mothership scene as the engine plays it after the login: the pause menu's buttons open them
 * and the player acts on the scene's views; the server's notices come from the PlayerIO server
 * stand-in. Then the rules: a setting out of range, a key bound twice, a hint already seen.
 */
using System.Collections.Generic;
using System.Reflection;
using ABTesting;
using GameServers;
using Rewired;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    /* A fresh engine, the player logged in with one robot and no A/B test. */
    internal static UserStore Start()
    {
        UserStore user = ProgressionTests.Start();
        ABTestHelper.SetTestInfo(new TestInfo { ActiveTestName = string.Empty, TestGroup = 1 });
        user.List<string>(GarageServices.SlotNames).Add("Rover");
        return user;
    }

    /* The mothership scene loaded as the login loads it, run until its boot sequence has ended. */
    internal static IContainer LoadMothership(out MothershipContext context)
    {
        SceneTable.Register();
        EngineHost.LoadScene(LoadingSequence.LevelSceneName);
        EngineHost.Frame();
        context = Object.FindObjectOfType<MothershipContext>();
        Assert.NotNull(context);
        MainLevel root = (MainLevel)typeof(UnityContext<MainLevel>)
            .GetField("compositionRoot", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(context);
        IContainer container = root.container;
        bool started = false;
        container.Build<FrameworkStartup>().RegisterStartupCallback(() => started = true);
        ProgressionTests.RunUntil(() => started);
        return container;
    }

    static T View<T>(MothershipContext context) where T : Component
    {
        return context.GetComponentInChildren<T>(true);
    }

    /* A click on the scene's button that opens a screen. */
    internal static void Open(MothershipContext context, GuiScreens screen)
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

    /* A click on a view's button, found by its name. */
    internal static void Press(Component view, string button)
    {
        foreach (Transform child in view.GetComponentsInChildren<Transform>(true))
        {
            if (child.name == button)
            {
                UICamera.Notify(child.gameObject, "OnClick", null);
                return;
            }
        }
        Assert.Fail("no button " + button);
    }

    /* The settings screen opened from the pause menu. */
    internal static SettingsScreen OpenSettings(MothershipContext context, GuiScreenController screens)
    {
        Open(context, GuiScreens.PauseMenu);
        Open(context, GuiScreens.SettingsScreen);
        Assert.Equal(GuiScreens.SettingsScreen, screens.GetCurrentScreen());
        return View<SettingsScreen>(context);
    }

    [Fact]
    public void SettingsAppliedOnTheSettingsScreenAreSavedAndReadBackInTheNextScene()
    {
        Start();
        MothershipContext context;
        IContainer container = LoadMothership(out context);
        GuiScreenController screens = container.Build<GuiScreenController>();
        AudioGroupVolumes audio = View<AudioGroupVolumes>(context);
        Assert.Equal(0.5f, audio.musicGroup.Volume);

        SettingsScreen view = OpenSettings(context, screens);
        Assert.True(view.IsActive());
        Assert.Equal(0.5f, view.musicSlider.value);
        view.musicSlider.value = 0.8f;
        view.effectsSlider.value = 0.3f;
        view.languageList.value = "Deutsch";
        view.socialToggle.value = true;
        Press(view, "OkButton");

        Assert.Equal(GuiScreens.None, screens.GetCurrentScreen());
        Assert.False(view.IsActive());
        Assert.Equal(0.8f, audio.musicGroup.Volume);
        Assert.Equal(0.3f, audio.effectsGroup.Volume);
        Assert.Equal("Deutsch", Localization.language);
        Assert.Equal(true, PlatoonSession.socialSettings[StringResolver.ResolveString(85240426)]);

        IContainer next = LoadMothership(out context);
        AudioGroupVolumes nextAudio = View<AudioGroupVolumes>(context);
        Assert.Equal(0.8f, nextAudio.musicGroup.Volume);
        Assert.Equal(0.3f, nextAudio.effectsGroup.Volume);
        ProgressionTests.RunUntil(next.Build<ToggleSettingsService>().IsLoaded);
        Assert.True(next.Build<ToggleSettingsService>().IsEnabled());
    }

    [Fact]
    public void AVolumeAboveTheTopOfItsSliderIsSavedAsTheTop()
    {
        Start();
        MothershipContext context;
        IContainer container = LoadMothership(out context);
        SettingsScreen view = OpenSettings(context, container.Build<GuiScreenController>());

        view.musicSlider.value = 1.7f;
        Press(view, "OkButton");

        LoadMothership(out context);
        Assert.Equal(1f, View<AudioGroupVolumes>(context).musicGroup.Volume);
    }

    [Fact]
    public void AQualityTheSettingsScreenCannotListKeepsTheCurrentQuality()
    {
        Start();
        QualitySettings.SetQualityLevel(1);
        MothershipContext context;
        IContainer container = LoadMothership(out context);
        GuiScreenController screens = container.Build<GuiScreenController>();
        SettingsScreen view = OpenSettings(context, screens);

        view.qualityList.value = "Ultra";
        Press(view, "OkButton");

        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.False(view.confirmPanel.activeSelf);
        Assert.Equal(GuiScreens.None, screens.GetCurrentScreen());
    }

    [Fact]
    public void ANewQualityIsKeptOnlyWhenConfirmedBeforeTheCountdownEnds()
    {
        Start();
        QualitySettings.SetQualityLevel(1);
        MothershipContext context;
        IContainer container = LoadMothership(out context);
        GuiScreenController screens = container.Build<GuiScreenController>();
        SettingsScreen view = OpenSettings(context, screens);

        view.qualityList.value = view.qualityList.items[3];
        Press(view, "OkButton");
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.True(view.confirmPanel.activeSelf);
        EngineHost.RunFrames(300);
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.True(view.confirmPanel.activeSelf);

        ProgressionTests.RunUntil(() => !view.confirmPanel.activeSelf);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(GuiScreens.None, screens.GetCurrentScreen());

        view = OpenSettings(context, screens);
        view.qualityList.value = view.qualityList.items[3];
        Press(view, "OkButton");
        EngineHost.RunFrames(300);
        Press(view, "KeepButton");
        EngineHost.RunFrames(600);
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.Equal(GuiScreens.None, screens.GetCurrentScreen());
    }

    /* The actions the robot's code reads for its jump and crouch axes, bound to Space and
       LeftControl by the scene's user data, and the action the chat reads by name. */
    static readonly string Jump = StringResolver.ResolveString(85318854);
    static readonly string Crouch = StringResolver.ResolveString(85318909);
    const string Chat = "USER_CHAT";

    static InputAction Action(string name)
    {
        foreach (InputCategory category in InputService.GetInstance().GetInputCategories())
        {
            foreach (InputAction action in InputService.GetInstance().GetActionsInCategory(category.id))
            {
                if (action.name == name)
                {
                    return action;
                }
            }
        }
        Assert.Fail("no action " + name);
        return null;
    }

    static InputAssignmentRow Row(ControlsScreen view, string actionName)
    {
        foreach (InputAssignmentRow row in view.GetRows())
        {
            if (row.actionName.text == actionName)
            {
                return row;
            }
        }
        Assert.Fail("no row " + actionName);
        return null;
    }

    [Fact]
    public void TheControlsScreenListsEachActionWithTheKeyThatDrivesIt()
    {
        Start();
        MothershipContext context;
        IContainer container = LoadMothership(out context);
        GuiScreenController screens = container.Build<GuiScreenController>();
        ControlsScreen view = View<ControlsScreen>(context);

        Open(context, GuiScreens.PauseMenu);
        Open(context, GuiScreens.ControlsScreen);

        Assert.Equal(GuiScreens.ControlsScreen, screens.GetCurrentScreen());
        Assert.True(view.IsActive());
        Assert.Equal(36, view.GetRows().Count);
        Assert.Equal(KeyCode.Space.ToString(), Row(view, Jump).keyboard.label.text);
        Assert.Equal(KeyCode.Return.ToString(), Row(view, Chat).keyboard.label.text);

        UICamera.Notify(Row(view, Crouch).keyboard.gameObject, "OnClick", null);
        OptionsScreen options = container.Build<OptionsScreen>();
        Assert.True(options.IsRebinding());
        Press(view, "CancelButton");
        Assert.Equal(GuiScreens.None, screens.GetCurrentScreen());
        Assert.False(options.IsRebinding());
    }

    [Fact]
    public void AKeyBoundToASecondActionLeavesTheFirst()
    {
        Start();
        MothershipContext context;
        LoadMothership(out context);
        InputAction jump = Action(Jump);
        InputAction crouch = Action(Crouch);
        ControllerMap keyboard = ReInput.players.GetPlayer(0).controllers.maps.GetFirstMapInCategory(ControllerType.Keyboard, 0, crouch.categoryId);
        InputSaveManager saveManager = new InputSaveManager();

        saveManager.AssignKeyedElementMap(0, ControllerType.Keyboard, keyboard, keyboard.GetElementMapsWithAction(crouch.id)[0], KeyCode.Space);

        Assert.Empty(keyboard.GetElementMapsWithAction(jump.id));
        ActionElementMap[] crouchKeys = keyboard.GetElementMapsWithAction(crouch.id);
        Assert.Single(crouchKeys);
        Assert.Equal(KeyCode.Space, crouchKeys[0].keyCode);
    }

    [Fact]
    public void AnErrorShownOnTheInfoScreenClosesWithItsButtonAndRunsItsAction()
    {
        Start();
        MothershipContext context;
        IContainer container = LoadMothership(out context);
        GuiScreenController screens = container.Build<GuiScreenController>();
        GenericInfoDialogue dialogue = View<GenericInfoDialogue>(context);
        bool answered = false;

        container.Build<InfoScreen>().ShowError(new GenericErrorData("title", "body", "ok", () => answered = true));

        Assert.Equal(GuiScreens.Info, screens.GetCurrentScreen());
        Assert.True(dialogue.isOpen);
        Assert.Equal("body", dialogue.bodyLabel.text);
        Assert.False(dialogue.cancelButton.activeSelf);
        Press(dialogue, "OkButton");
        Assert.True(answered);
        Assert.False(dialogue.isOpen);
        Assert.Equal(GuiScreens.None, screens.GetCurrentScreen());
    }

    [Fact]
    public void AHintShowsWhenTheRobotCannotLeaveBuildModeAndNotAgainOnceSeen()
    {
        Start();
        MothershipContext context;
        IContainer container = LoadMothership(out context);
        HintSystemWidget widget = View<HintSystemWidget>(context);
        BuildModeGuard guard = container.Build<BuildModeGuard>();

        Assert.False(guard.TryActivate());
        ProgressionTests.RunUntil(() => widget.ShowingHint);
        Assert.Equal(HintType.ActivateWithNoPilotSeat.ToString(), widget.HintLabel.text);
        ProgressionTests.RunUntil(() => !widget.ShowingHint);
        widget.HintLabel.text = string.Empty;

        Assert.False(guard.TryActivate());
        EngineHost.RunFrames(600);
        Assert.False(widget.ShowingHint);
        Assert.Equal(string.Empty, widget.HintLabel.text);
    }

    [Fact]
    public void TheServersMaintenanceNoticeReachesTheGame()
    {
        ProgressionTests.Start();
        bool connected = false;
        PlayerIOSession.GetInstance().EnsureConnection(router => connected = true, (error, normal) => { throw error; });
        ProgressionTests.RunUntil(() => connected);
        string notice = null;
        MaintenanceDialogController.GetInstance().SetCallback(true, text => notice = text);

        PlayerIOServer.SendToAll(new PlayerIOClient.Message(StringResolver.ResolveString(85279634), "back soon"));
        ProgressionTests.RunUntil(() => notice != null);

        Assert.Equal("back soon", notice);
        Assert.True(MaintenanceDialogController.GetInstance().IsHandled());
        MaintenanceDialogController.GetInstance().SetCallback(false, null);
    }

    [Fact]
    public void TheDevelopersMessageOfTheDayShowsInTheMothership()
    {
        Start();
        PhotonServerHost.Register(WebServicesLobbyClient.ApplicationName, new WebServicesServer { DevMessage = "servers restart at noon" });
        MothershipContext context;
        LoadMothership(out context);
        DevMessageView view = View<DevMessageView>(context);

        ProgressionTests.RunUntil(() => view.gameObject.activeSelf);
        PhotonServerHost.Register(WebServicesLobbyClient.ApplicationName, new WebServicesServer());

        Assert.Equal("servers restart at noon", view.message.text);
    }

    [Fact]
    public void ARequestMadeAfterTheAccountLoggedInElsewhereQuitsTheGame()
    {
        UserStore user = ProgressionTests.Start();
        ServiceBehaviour failure = null;
        bool loaded = false;
        ServiceAnswer<Dictionary<string, List<string>>> answer = new ServiceAnswer<Dictionary<string, List<string>>>(stats => loaded = true, behaviour => failure = behaviour);
        new OnlineServiceRequestFactory().Create<IPlayerStatsRequest>().SetAnswer(answer).Execute();
        ProgressionTests.RunUntil(() => loaded);
        PlayerIOClient.Connection elsewhere = null;
        Dictionary<string, string> login = new Dictionary<string, string> { { StringResolver.ResolveString(85323719), user.UserId } };
        PlayerIOClient.PlayerIO.Authenticate(StringResolver.ResolveString(85267584), StringResolver.ResolveString(85268266), login, null,
            client => client.Multiplayer.CreateJoinRoom(StringResolver.ResolveString(85268368) + client.ConnectUserId, StringResolver.ResolveString(85268060),
                true, null, new Dictionary<string, string>(), connection => elsewhere = connection, error => { throw new System.Exception(error.Message); }),
            error => { throw new System.Exception(error.Message); });
        ProgressionTests.RunUntil(() => elsewhere != null);

        new OnlineServiceRequestFactory().Create<IPlayerStatsRequest>().SetAnswer(answer).Execute();
        ProgressionTests.RunUntil(() => failure != null);
        elsewhere.Disconnect();

        Assert.Null(failure.Alternative);
        failure.MainBehaviour();
        EngineHost.Frame();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void ALevelUpIsReportedToTheAnalytics()
    {
        UserStore user = ProgressionTests.Start();
        user.Set(PlayerServices.TotalRp, 50u);
        ProgressionTests.LevelTable();
        ABTestHelper.SetTestInfo(new ABTesting.TestInfo());
        AnalyticsEvents.LogEvent("build", user.UserId);
        IContainer container = ProgressionTests.Mothership();
        IPlayerLevelAdvancementController advancement = container.Build<IPlayerLevelAdvancementController>();
        bool loaded = false;
        advancement.OnPlayerLevelProgressLoaded(progress => loaded = true);
        ProgressionTests.RunUntil(() => loaded);
        int recorded = GA_Submit.Recorded.Count;

        advancement.UpdatePlayerXP(100u);

        Assert.True(GA_Submit.Recorded.Count > recorded);
        Assert.Equal(user.UserId, GA.API.GenericInfo.UserID);
        Assert.All(System.Linq.Enumerable.Skip(GA_Submit.Recorded, recorded), item => Assert.Equal(GA_Submit.CategoryType.GA_Event, item.Type));
    }
}
