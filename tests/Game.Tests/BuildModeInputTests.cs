/*
 * Build mode and settings through the mothership scene's own buttons and keys: the build-confirm
 * pop-up's buttons, moving the robot and turning the selected cube with the editing keys,
 * and the settings screen's language list.
 */
using GameServers;
using Svelto.IoC;
using UnityEngine;
using Xunit;

public class BuildModeInputTests
{
    /* A key pressed for a frame and released, as the player taps it. */
    static void Tap(KeyCode key)
    {
        Input.SetKey(key, true);
        EngineHost.Frame();
        Input.SetKey(key, false);
        EngineHost.Frame();
    }

    /* A click on the cube selector's button of a cube type. */
    static void Pick(CubeSelector selector, uint type)
    {
        foreach (SetCurrentCubeTypeCommand command in selector.GetComponentsInChildren<SetCurrentCubeTypeCommand>())
        {
            if (command.cube == new CubeTypeID(type))
            {
                UICamera.Notify(command.gameObject, "OnClick", null);
                return;
            }
        }
        Assert.Fail("no button for " + type);
    }

    [Fact]
    public void TheBuildConfirmPopUpsConfirmEntersBuildModeAndItsToggleKeepsItAway()
    {
        UserStore user;
        IContainer container = BuildModeTests.Mothership(out user);
        GuiScreenController screens = container.Build<GuiScreenController>();
        MothershipContext context = Object.FindObjectOfType<MothershipContext>();
        CubeSelector selector = context.GetComponentInChildren<CubeSelector>(true);
        SettingsTests.Open(context, GuiScreens.CubeSelector);
        EngineHost.Frame();

        Pick(selector, BuildModeTests.StandardCube);
        Assert.True(selector.buildConfirmPopup.activeSelf);
        Assert.Equal(GuiScreens.CubeSelector, screens.GetCurrentScreen());
        SettingsTests.Press(selector, "DontShowAgain");
        SettingsTests.Press(selector, "ConfirmButton");

        Assert.False(selector.buildConfirmPopup.activeSelf);
        Assert.Equal(GuiScreens.BuildMode, screens.GetCurrentScreen());
        Assert.Equal(1, PlayerPrefs.GetInt(StringResolver.ResolveString(85313750)));

        SettingsTests.Open(context, GuiScreens.CubeSelector);
        EngineHost.Frame();
        Pick(selector, BuildModeTests.StandardCube);
        Assert.False(selector.buildConfirmPopup.activeSelf);
        Assert.Equal(GuiScreens.BuildMode, screens.GetCurrentScreen());
    }

    [Fact]
    public void TheEditingKeysMoveTheRobotACellAndTurnTheCubeAQuarter()
    {
        UserStore user;
        IContainer container = BuildModeTests.Mothership(out user);
        EditModeInput input = BuildModeTests.EnterBuildMode(container);
        ChunkStorage grid = container.Build<ChunkStorage>();
        BuildModeTests.Place(container, input, BuildModeTests.PilotSeat, BuildModeTests.Face(1, -1, 1, Vector3.up));

        Input.SetKey(KeyCode.RightArrow, true);
        EngineHost.RunFrames(3);
        Input.SetKey(KeyCode.RightArrow, false);
        Tap(KeyCode.UpArrow);
        Tap(KeyCode.T);

        Assert.Equal(new CubeTypeID(BuildModeTests.PilotSeat), BuildModeTests.TypeAt(grid, 2, 0, 2));
        Assert.Single(grid.GetAllCubes());
        Assert.Equal(90, container.Build<ICubeHolder>().currentRotation);
    }

    [Fact]
    public void TheSettingsScreenListsTheShippedLanguagesAndKeepsTheOneChosen()
    {
        SettingsTests.Start();
        MothershipContext context;
        IContainer container = SettingsTests.LoadMothership(out context);
        GuiScreenController screens = container.Build<GuiScreenController>();
        SettingsScreen view = SettingsTests.OpenSettings(context, screens);

        Assert.Equal(new[] { "English", "Deutsch", "Français", "Русский" }, view.languageList.items);
        view.languageList.value = view.languageList.items[2];
        SettingsTests.Press(view, "OkButton");

        Assert.Equal("Français", Localization.language);
        Assert.Equal("Français", PlayerPrefs.GetString("Language"));
        container = SettingsTests.LoadMothership(out context);
        view = SettingsTests.OpenSettings(context, container.Build<GuiScreenController>());
        Assert.Equal("Français", view.languageList.value);
    }
}
