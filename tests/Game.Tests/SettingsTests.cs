/*
 * The settings jobs: the settings screen (J43), rebinding the controls (J44), hints and the info
 * dialog (J45), the server's notices (J46) and telemetry (J47). Each test binds what the job needs
 * as MainLevel binds it, gives the views the objects the mothership scene gives them and runs the
 * engine's frames. Then the rules: a setting out of range, a key bound twice, a hint already seen.
 */
using System.Collections.Generic;
using Fabric;
using GameServers;
using Rewired;
using Svelto.IoC;
using Svelto.ServiceLayer;
using Svelto.SignalChain;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    /* The mothership's bindings of the settings screen and the audio, as MainLevel makes them. */
    static IContainer Mothership()
    {
        IContainer container = new ContextContainer(new ContextNotifier());
        container.Bind<IServiceRequestFactory>().AsSingle<ServiceRequestFactory2>();
        container.Bind<FriendRequestService>().AsSingle<MapHighlighter>();
        container.Bind<IVolumeSetter>().AsSingle<SetVolumesMothership>();
        container.BindSelf<GuiScreenController>();
        container.BindSelf<SettingsScreenController>();
        container.BindSelf<VolumeSettings>();
        container.BindSelf<AudioSettings>();
        container.BindSelf<AudioPreferencesStore>();
        container.BindSelf<LanguageService>();
        container.BindSelf<ToggleSettingsService>();
        container.Bind<Svelto.Ticker.ITicker>().AsSingle<Svelto.Ticker.ITicker>(new TickerAdapter());
        return container;
    }

    /* The scene's audio object with its three groups, handed to the context. */
    static AudioGroupVolumes Audio(IContainer container)
    {
        AudioGroupVolumes audio = ProgressionTests.View<AudioGroupVolumes>();
        container.Inject(audio);
        return audio;
    }

    static GuiScreenController SettingsScreen(IContainer container, out SettingsScreen view)
    {
        GuiScreenController screens = container.Build<GuiScreenController>();
        screens.AddScreens(new ComponentBase3[] { container.Build<SettingsScreenController>() });
        view = ProgressionTests.View<SettingsScreen>();
        view.qualityList.items.AddRange(new[] { "Low", "Medium", "High" });
        container.Inject(view);
        return screens;
    }

    [Fact]
    public void SettingsAppliedOnTheSettingsScreenAreSavedAndReadBackInTheNextScene()
    {
        ProgressionTests.Start();
        Localization.knownLanguages = new[] { "English", "Deutsch" };
        IContainer container = Mothership();
        AudioGroupVolumes audio = Audio(container);
        SettingsScreen view;
        GuiScreenController screens = SettingsScreen(container, out view);
        Assert.Equal(0.5f, audio.musicGroup.Volume);

        screens.RequestGuiInputChange(GuiScreens.SettingsScreen, GuiInputType.Show);
        Assert.True(view.IsActive());
        Assert.Equal(0.5f, view.musicSlider.value);
        view.musicSlider.value = 0.8f;
        view.effectsSlider.value = 0.3f;
        view.languageList.value = "Deutsch";
        view.socialToggle.value = true;
        new SignalChain(view.transform).Send(ButtonType.SettingsOk);

        Assert.Equal(GuiScreens.None, screens.GetCurrentScreen());
        Assert.False(view.IsActive());
        Assert.Equal(0.8f, audio.musicGroup.Volume);
        Assert.Equal(0.3f, audio.effectsGroup.Volume);
        Assert.Equal("Deutsch", Localization.language);
        Assert.Equal(true, PlatoonSession.kns[StringResolver.ResolveString(85240426)]);

        IContainer next = Mothership();
        AudioGroupVolumes nextAudio = Audio(next);
        Assert.Equal(0.8f, nextAudio.musicGroup.Volume);
        Assert.Equal(0.3f, nextAudio.effectsGroup.Volume);
        ProgressionTests.RunUntil(next.Build<ToggleSettingsService>().IsLoaded);
        Assert.True(next.Build<ToggleSettingsService>().IsEnabled());
    }

    [Fact]
    public void AVolumeAboveTheTopOfItsSliderIsSavedAsTheTop()
    {
        ProgressionTests.Start();
        IContainer container = Mothership();
        Audio(container);
        SettingsScreen view;
        GuiScreenController screens = SettingsScreen(container, out view);

        screens.RequestGuiInputChange(GuiScreens.SettingsScreen, GuiInputType.Show);
        view.musicSlider.value = 1.7f;
        new SignalChain(view.transform).Send(ButtonType.SettingsOk);

        AudioGroupVolumes nextAudio = Audio(Mothership());
        Assert.Equal(1f, nextAudio.musicGroup.Volume);
    }

    [Fact]
    public void AQualityTheSettingsScreenCannotListKeepsTheCurrentQuality()
    {
        ProgressionTests.Start();
        QualitySettings.SetQualityLevel(1);
        IContainer container = Mothership();
        Audio(container);
        SettingsScreen view;
        GuiScreenController screens = SettingsScreen(container, out view);

        screens.RequestGuiInputChange(GuiScreens.SettingsScreen, GuiInputType.Show);
        view.qualityList.value = "Ultra";
        new SignalChain(view.transform).Send(ButtonType.SettingsOk);

        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.False(view.confirmPanel.activeSelf);
        Assert.Equal(GuiScreens.None, screens.GetCurrentScreen());
    }

    [Fact]
    public void ANewQualityIsKeptOnlyWhenConfirmedBeforeTheCountdownEnds()
    {
        ProgressionTests.Start();
        QualitySettings.SetQualityLevel(1);
        IContainer container = Mothership();
        Audio(container);
        SettingsScreen view;
        GuiScreenController screens = SettingsScreen(container, out view);
        SettingsCountDownResetter countdown = view.confirmPanel.AddComponent<SettingsCountDownResetter>();
        countdown.listener = view.transform;

        screens.RequestGuiInputChange(GuiScreens.SettingsScreen, GuiInputType.Show);
        view.qualityList.value = "High";
        new SignalChain(view.transform).Send(ButtonType.SettingsOk);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.True(view.confirmPanel.activeSelf);

        ProgressionTests.RunUntil(() => !view.confirmPanel.activeSelf);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(GuiScreens.None, screens.GetCurrentScreen());
    }

    const int MoveAction = 1;
    const int FireAction = 2;

    /* The scene's input manager with one player whose keyboard moves with W and fires with Space. */
    static KeyboardMap Controls()
    {
        GameObject manager = new GameObject("Rewired");
        manager.SetActive(false);
        InputManager input = manager.AddComponent<InputManager>();
        Player player = new Player(0, "Player0");
        input.userData.players.Add(player);
        input.userData.actionCategories.Add(new InputCategory { id = 0, name = "Default", descriptiveName = "Default", userAssignable = true });
        input.userData.mapCategories.Add(new InputMapCategory { id = 0, name = "Default", descriptiveName = "Default", userAssignable = true });
        input.userData.actions.Add(new InputAction { id = MoveAction, name = "Move", descriptiveName = "Move", type = InputActionType.Button, categoryId = 0, userAssignable = true, positiveDescriptiveName = string.Empty, negativeDescriptiveName = string.Empty });
        input.userData.actions.Add(new InputAction { id = FireAction, name = "Fire", descriptiveName = "Fire", type = InputActionType.Button, categoryId = 0, userAssignable = true, positiveDescriptiveName = string.Empty, negativeDescriptiveName = string.Empty });
        KeyboardMap keyboard = new KeyboardMap(0, 0);
        keyboard.ReplaceOrCreateElementMap(new ElementAssignment(ControllerElementType.Button, (int)KeyCode.W, AxisRange.Positive, KeyCode.W, ModifierKeyFlags.None, MoveAction, Pole.Positive, false, -1));
        keyboard.ReplaceOrCreateElementMap(new ElementAssignment(ControllerElementType.Button, (int)KeyCode.Space, AxisRange.Positive, KeyCode.Space, ModifierKeyFlags.None, FireAction, Pole.Positive, false, -1));
        player.controllers.maps.AddMap(ControllerType.Keyboard, 0, keyboard);
        manager.SetActive(true);
        return keyboard;
    }

    static OptionsScreen Options(out ControlsScreen view, out GuiScreenController screens)
    {
        IContainer container = Mothership();
        container.BindSelf<OptionsScreen>();
        screens = container.Build<GuiScreenController>();
        OptionsScreen options = container.Build<OptionsScreen>();
        screens.AddScreens(new ComponentBase3[] { options });
        view = ProgressionTests.View<ControlsScreen>();
        InputAssignmentRow row = ProgressionTests.View<InputAssignmentRow>();
        row.keyboard.label = row.keyboard.gameObject.AddComponent<UILabel>();
        row.mouseAxis.list = row.mouseAxis.gameObject.AddComponent<UIPopupList>();
        row.joypadAxis.list = row.joypadAxis.gameObject.AddComponent<UIPopupList>();
        view.rowTemplate = row;
        container.Inject(view);
        return options;
    }

    [Fact]
    public void TheOptionsScreenListsEachActionWithTheKeyThatDrivesIt()
    {
        ProgressionTests.Start();
        Controls();
        ControlsScreen view;
        GuiScreenController screens;
        OptionsScreen options = Options(out view, out screens);

        screens.RequestGuiInputChange(GuiScreens.ControlsScreen, GuiInputType.Show);

        Assert.Equal(GuiScreens.ControlsScreen, screens.GetCurrentScreen());
        Assert.True(view.IsActive());
        IList<InputAssignmentRow> rows = view.GetRows();
        Assert.Equal(2, rows.Count);
        Assert.Equal("Move", rows[0].actionName.text);
        Assert.Equal(KeyCode.W.ToString(), rows[0].keyboard.label.text);
        Assert.Equal("Fire", rows[1].actionName.text);
        Assert.Equal(KeyCode.Space.ToString(), rows[1].keyboard.label.text);

        rows[1].keyboard.OnClick();
        Assert.True(options.IsRebinding());
        new SignalChain(view.transform).Send(ButtonType.SettingsCancel);
        Assert.Equal(GuiScreens.None, screens.GetCurrentScreen());
        Assert.False(options.IsRebinding());
    }

    [Fact]
    public void AKeyBoundToASecondActionLeavesTheFirst()
    {
        ProgressionTests.Start();
        KeyboardMap keyboard = Controls();
        InputSaveManager saveManager = new InputSaveManager();
        ActionElementMap fire = keyboard.GetElementMapsWithAction(FireAction)[0];

        saveManager.AssignKeyedElementMap(0, ControllerType.Keyboard, keyboard, fire, KeyCode.W);

        Assert.Empty(keyboard.GetElementMapsWithAction(MoveAction));
        ActionElementMap[] fireKeys = keyboard.GetElementMapsWithAction(FireAction);
        Assert.Single(fireKeys);
        Assert.Equal(KeyCode.W, fireKeys[0].keyCode);
    }

    [Fact]
    public void AnErrorShownOnTheInfoScreenClosesWithItsButtonAndRunsItsAction()
    {
        ProgressionTests.Start();
        IContainer container = Mothership();
        container.BindSelf<InfoScreen>();
        GuiScreenController screens = container.Build<GuiScreenController>();
        InfoScreen info = container.Build<InfoScreen>();
        screens.AddScreens(new ComponentBase3[] { info });
        GenericInfoDialogue dialogue = ProgressionTests.View<GenericInfoDialogue>();
        container.Inject(dialogue);
        bool answered = false;

        info.ShowError(new GenericErrorData("title", "body", "ok", () => answered = true));

        Assert.Equal(GuiScreens.Info, screens.GetCurrentScreen());
        Assert.True(dialogue.isOpen);
        Assert.Equal("body", dialogue.bodyLabel.text);
        Assert.False(dialogue.cancelButton.activeSelf);
        dialogue.OnOkClicked();
        Assert.True(answered);
        Assert.False(dialogue.isOpen);
        Assert.Equal(GuiScreens.None, screens.GetCurrentScreen());
    }

    static HintSystemWidget Hints(IContainer container, params Hint[] hints)
    {
        HintSystemWidget widget = ProgressionTests.View<HintSystemWidget>();
        container.Inject(widget);
        HintSystemData data = new GameObject("hints").AddComponent<HintSystemData>();
        data.AllHints.AddRange(hints);
        data.HintPeriod = 0f;
        container.Inject(data);
        EngineHost.Frame();
        return widget;
    }

    static IContainer Garage()
    {
        IContainer container = Mothership();
        container.Bind<IHintSystem>().AsSingle<HintSystem>();
        container.Bind<ChunkStorage>().AsSingle<CubeGrid>();
        container.Bind<CubeCollection>().AsSingle<CubeBuilder2>();
        container.Bind<CubeSpawnRules>().AsSingle<LevelProgressionTracker>();
        return container;
    }

    [Fact]
    public void AHintShowsOnceAndNotAgainOnceSeen()
    {
        ProgressionTests.Start();
        Hint hint = new Hint { DisplayText = "move" };
        HintSystemWidget widget = Hints(Garage(), hint);

        ProgressionTests.RunUntil(() => widget.ShowingHint);
        Assert.False(string.IsNullOrEmpty(widget.HintLabel.text));
        ProgressionTests.RunUntil(() => !widget.ShowingHint);
        widget.HintLabel.text = string.Empty;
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
    public void ARequestMadeAfterTheAccountLoggedInElsewhereQuitsTheGame()
    {
        UserStore user = ProgressionTests.Start();
        ServiceBehaviour failure = null;
        bool loaded = false;
        ServiceAnswer<Dictionary<string, List<string>>> answer = new ServiceAnswer<Dictionary<string, List<string>>>(stats => loaded = true, behaviour => failure = behaviour);
        new ServiceRequestFactory2().Create<IPlayerStatsRequest>().SetAnswer(answer).Execute();
        ProgressionTests.RunUntil(() => loaded);
        PlayerIOClient.Connection elsewhere = null;
        Dictionary<string, string> login = new Dictionary<string, string> { { StringResolver.ResolveString(85323719), user.UserId } };
        PlayerIOClient.PlayerIO.Authenticate(StringResolver.ResolveString(85267584), StringResolver.ResolveString(85268266), login, null,
            client => client.Multiplayer.CreateJoinRoom(StringResolver.ResolveString(85268368) + client.ConnectUserId, StringResolver.ResolveString(85268060),
                true, null, new Dictionary<string, string>(), connection => elsewhere = connection, error => { throw new System.Exception(error.Message); }),
            error => { throw new System.Exception(error.Message); });
        ProgressionTests.RunUntil(() => elsewhere != null);

        new ServiceRequestFactory2().Create<IPlayerStatsRequest>().SetAnswer(answer).Execute();
        ProgressionTests.RunUntil(() => failure != null);
        elsewhere.Disconnect();

        Assert.Equal(ServiceReason.DATA_CORRUPTED, failure.reasonID);
        failure.Alternative();
        EngineHost.Frame();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void ALevelUpIsReportedToTheAnalytics()
    {
        UserStore user = ProgressionTests.Start();
        user.Set(PlayerServices.TotalRp, 50u);
        ProgressionTests.LevelTable();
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
