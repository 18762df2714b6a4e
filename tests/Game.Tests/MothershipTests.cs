/*
 * The mothership jobs, each through the mothership scene as the engine plays it after the login:
 * the boot sequence, the welcome screen of the first-battle test, moving between the
 * screens, the pause menu and quitting, loading the garage and selecting a robot slot,
 * buying a garage slot and renaming a robot. The player's data is what the PlayerIO server
 * stand-in keeps; the player acts through the scene's buttons and inputs. Then the rules the jobs
 * rest on: a slot the wallet can't pay for, a name of nothing but blanks, the Esc key.
 */
using System.Collections.Generic;
using System.Reflection;
using ABTesting;
using GameServers;
using Mothership;
using Svelto.IoC;
using UnityEngine;
using Xunit;

public class MothershipTests
{
    /* A fresh engine, the player logged in with an empty store, the level table, no A/B test, the
       slot price 0. */
    internal static UserStore Start(params string[] robotNames)
    {
        UserStore user = ProgressionTests.Start();
        ProgressionTests.LevelTable();
        ABTestHelper.SetTestInfo(new TestInfo { ActiveTestName = string.Empty, TestGroup = 1 });
        GarageServices.SlotPrice = 0u;
        user.List<string>(GarageServices.SlotNames).AddRange(robotNames);
        return user;
    }

    /* The mothership scene loaded as the login loads it, its first frame run; its context's
       container, and whether its boot sequence has ended. */
    internal static IContainer LoadScene(out MothershipContext context, out System.Func<bool> started)
    {
        SceneTable.Register();
        EngineHost.LoadScene(LoadingSequence.LevelSceneName);
        return Loaded(out context, out started);
    }

    /* As above, for the mothership scene just loaded. */
    internal static IContainer Loaded(out MothershipContext context, out System.Func<bool> started)
    {
        EngineHost.Frame();
        context = Object.FindObjectOfType<MothershipContext>();
        Assert.NotNull(context);
        MainLevel root = (MainLevel)typeof(UnityContext<MainLevel>)
            .GetField("compositionRoot", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(context);
        IContainer container = root.container;
        bool ended = false;
        container.Build<FrameworkStartup>().RegisterStartupCallback(() => ended = true);
        started = () => ended;
        return container;
    }

    /* The mothership scene loaded as the login loads it, run until its boot sequence has ended. */
    internal static IContainer LoadMothership(out MothershipContext context)
    {
        System.Func<bool> started;
        IContainer container = LoadScene(out context, out started);
        ProgressionTests.RunUntil(started);
        return container;
    }

    internal static T View<T>(MothershipContext context) where T : Component
    {
        return context.GetComponentInChildren<T>(true);
    }

    internal static void Click(MothershipContext context, GuiScreens screen)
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

    [Fact]
    public void TheBootSequenceEndsInTheMothershipWithTheGarageLoaded()
    {
        Start("Rover");
        MothershipContext context;
        IContainer container = LoadMothership(out context);

        GuiScreenController screens = container.Build<GuiScreenController>();
        Assert.True(AppFlags.IsMothership);
        Assert.Null(GameObject.Find(StringResolver.ResolveString(85289856)));
        Assert.Equal(GuiScreens.None, screens.GetCurrentScreen());
        Assert.Equal(ShortCutMode.AllShortCuts, screens.GetShortCutMode());
        Assert.True(container.Build<GarageController>().IsGarageReady());
        Assert.Equal("Rover", View<GarageView>(context).currentGarageNameLabel.text);
        Assert.Equal("Rover", View<MothershipPropActivator>(context).garageNameLabel.text);
        Assert.Equal("Rover", View<CurrentGarageSlotNameWidget>(context).GetComponent<UILabel>().text);
    }

    [Fact]
    public void ThePlayerInTheFirstBattleTestIsWelcomedAndCanPickTheClassicMode()
    {
        Start("Rover");
        ABTestHelper.SetTestInfo(new TestInfo { ActiveTestName = StringResolver.ResolveString(85274050), TestGroup = 0 });
        MothershipContext context;
        IContainer container = LoadMothership(out context);
        GuiScreenController screens = container.Build<GuiScreenController>();
        WelcomeScreen welcome = View<WelcomeScreen>(context);
        ProgressionTests.RunUntil(() => welcome.IsReady());

        Assert.Equal(GuiScreens.WelcomeScreen, screens.GetCurrentScreen());
        Assert.Equal(ShortCutMode.NoKeyboardInputAllowed, screens.GetShortCutMode());

        welcome.Listen(ButtonType.EnteBattle);

        Assert.Equal(GameModeType.ClassicMode, container.Build<GameModeService>().GetGameMode());
    }

    [Fact]
    public void ThePauseMenuOpensFromTheTopBarAndQuitsTheGameOnceConfirmed()
    {
        Start("Rover");
        MothershipContext context;
        IContainer container = LoadMothership(out context);
        GuiScreenController screens = container.Build<GuiScreenController>();
        PauseMenuWidgetMothership pauseMenu = View<PauseMenuWidgetMothership>(context);

        Click(context, GuiScreens.PauseMenu);
        Assert.Equal(GuiScreens.PauseMenu, screens.GetCurrentScreen());
        Assert.True(pauseMenu.IsActive());
        Assert.Equal(ShortCutMode.OnlyEsc, screens.GetShortCutMode());

        pauseMenu.Listen(ButtonType.QuitGame);
        Assert.True(pauseMenu.confirmQuitDialog.activeSelf);
        pauseMenu.Listen(ButtonType.Cancel);
        Assert.False(pauseMenu.confirmQuitDialog.activeSelf);
        Assert.False(EngineHost.QuitRequested);

        pauseMenu.Listen(ButtonType.QuitGame);
        pauseMenu.Listen(ButtonType.Confirm);
        EngineHost.Frame();

        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void EscClosesTheScreenUpAndOpensThePauseMenuWhenNoneIs()
    {
        Start("Rover");
        MothershipContext context;
        IContainer container = LoadMothership(out context);
        GuiScreenController screens = container.Build<GuiScreenController>();

        Click(context, GuiScreens.Garage);
        Assert.Equal(GuiScreens.Garage, screens.GetCurrentScreen());
        Assert.True(View<GarageView>(context).IsActive());

        screens.OnKeyPressed(true);
        Assert.Equal(GuiScreens.None, screens.GetCurrentScreen());
        Assert.False(View<GarageView>(context).IsActive());

        screens.OnKeyPressed(true);
        Assert.Equal(GuiScreens.PauseMenu, screens.GetCurrentScreen());

        screens.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);
        screens.OnKeyPressed(true);
        Assert.Equal(GuiScreens.PauseMenu, screens.GetCurrentScreen());
    }

    [Fact]
    public void SelectingAnotherSlotInTheGarageLoadsItsRobotAndTellsTheServer()
    {
        UserStore user = Start("Rover", "Crawler");
        MothershipContext context;
        IContainer container = LoadMothership(out context);
        GarageController garage = container.Build<GarageController>();
        GarageView view = View<GarageView>(context);

        Click(context, GuiScreens.Garage);
        view.Listen(1u);
        ProgressionTests.RunUntil(() => user.Get(GarageServices.SelectedSlot, 0u) == 1u && !garage.IsLoading());

        Assert.Equal(1u, garage.CurrentGarageSlot);
        Assert.False(garage.IsRentalSelected);
        Assert.Equal("Crawler", view.currentGarageNameLabel.text);
        Assert.Equal("Crawler", garage.GetCurrentRobotName());
    }

    [Fact]
    public void BuyingAGarageSlotTakesItsPriceAndAddsTheSlot()
    {
        UserStore user = Start("Rover");
        user.Set(PlayerServices.HardCurrency, 100u);
        GarageServices.SlotPrice = 30u;
        MothershipContext context;
        IContainer container = LoadMothership(out context);
        GarageView view = View<GarageView>(context);
        GarageController garage = container.Build<GarageController>();
        container.Build<IWallet>().RefreshBalance();
        EngineHost.Frame();
        EngineHost.Frame();

        Click(context, GuiScreens.Garage);
        view.Listen(ButtonType.Purchase);
        Assert.True(view.confirmDialog.gameObject.activeSelf);
        Assert.Equal("30", view.garageSlotCostLabel.text);

        view.Listen(ButtonType.Confirm);
        ProgressionTests.RunUntil(() => user.List<string>(GarageServices.SlotNames).Count == 2 && !garage.IsLoading());
        ProgressionTests.RunUntil(() => container.Build<IWallet>().GetCurrentBalance().hardCurrency == 70u);

        Assert.False(view.confirmDialog.gameObject.activeSelf);
        Assert.Equal(70u, user.Get(PlayerServices.HardCurrency, 0u));
    }

    [Fact]
    public void ASlotTheWalletCannotPayForIsNotBought()
    {
        UserStore user = Start("Rover");
        user.Set(PlayerServices.HardCurrency, 10u);
        GarageServices.SlotPrice = 30u;
        MothershipContext context;
        IContainer container = LoadMothership(out context);
        GarageView view = View<GarageView>(context);
        container.Build<IWallet>().RefreshBalance();
        EngineHost.Frame();
        EngineHost.Frame();

        Click(context, GuiScreens.Garage);
        view.Listen(ButtonType.Purchase);

        Assert.True(view.notEnoughMoneyDialog.gameObject.activeSelf);
        Assert.False(view.confirmDialog.gameObject.activeSelf);
        view.Listen(ButtonType.Cancel);
        Assert.False(view.notEnoughMoneyDialog.gameObject.activeSelf);
        Assert.Single(user.List<string>(GarageServices.SlotNames));
        Assert.Equal(10u, user.Get(PlayerServices.HardCurrency, 0u));
    }

    [Fact]
    public void RenamingTheRobotSavesTheTypedNameWithoutItsBlanks()
    {
        UserStore user = Start("Rover");
        MothershipContext context;
        IContainer container = LoadMothership(out context);
        GarageView view = View<GarageView>(context);

        Click(context, GuiScreens.Garage);
        view.robotNameInput.value = "  Blaze  ";
        view.robotNameInput.Submit();
        ProgressionTests.RunUntil(() => user.List<string>(GarageServices.SlotNames)[0] == "Blaze");

        Assert.Equal("Blaze", view.currentGarageNameLabel.text);
        Assert.Equal("Blaze", container.Build<GarageController>().GetCurrentRobotName());
    }

    [Fact]
    public void ANameOfNothingButBlanksReachesTheServerEmpty()
    {
        UserStore user = Start("Rover");
        MothershipContext context;
        LoadMothership(out context);
        GarageView view = View<GarageView>(context);

        Click(context, GuiScreens.Garage);
        view.robotNameInput.value = "   ";
        view.robotNameInput.Submit();
        ProgressionTests.RunUntil(() => user.List<string>(GarageServices.SlotNames)[0] == string.Empty);

        Assert.Equal(string.Empty, view.currentGarageNameLabel.text);
    }
}
