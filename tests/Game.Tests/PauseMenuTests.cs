/*
 * The in-battle pause menu, through the battle scene's pause menu as the player opens it
 * with Esc and clicks its buttons: leaving a multiplayer battle asks to confirm first and, once
 * confirmed, takes the player back to the mothership. Two keys, which the code gives no
 * menu button, through the robot's controls as the input engine hands them the keys: the
 * headlights go off and on, and the alignment rectifier rights the robot lying on its back. (The
 * pause menu's teleport and a failed surrender vote are in BattleTests.)
 */
using System;
using GameServers;
using NetworkEvents;
using Svelto.IoC;
using UnityEngine;
using Xunit;

public class PauseMenuTests : IDisposable
{
    public void Dispose()
    {
        BattleTests.LeaveBattle();
    }

    internal static void Click(string button)
    {
        UICamera.Notify(BattleTests.View<PauseMenuWidgetSimulation>().transform.Find(button).gameObject, "OnClick", null);
    }

    /* The test mode's robot in play and placed: its body. */
    internal static Rigidbody TestModeRobot(out IContainer container)
    {
        BattleTests.StartWithRobot();
        container = BattleTests.LoadBattle<MainSimulationTestMode>(GameModeType.TestMode, SceneTable.TestModeScene);
        ITargetRegistry inPlay = container.Build<ITargetRegistry>();
        ProgressionTests.RunUntil(() => inPlay.IsAlive(TargetType.Player, 0));
        EngineHost.RunFrames(5);
        int machine = container.Build<TargetIndexTable>().GetExtra(TargetType.Player, 0);
        return container.Build<BodyLookup>().GetRigidbody(TargetType.Player, machine);
    }

    /* Once the lobby's countdown is over (keys allowed), Esc opens the pause menu; its quit button
       asks to confirm, and the confirmation flushes the battle's bonuses with the game server and
       goes back to the mothership. */
    [Fact]
    public void LeavingFromThePauseMenuAsksToConfirmThenGoesBackToTheMothership()
    {
        BattleTests.StartWithRobot();
        IContainer container = BattleTests.LoadBattle<MainSimulationMultiplayer>(GameModeType.Normal, GameModeType.Normal.ToString());
        ProgressionTests.RunUntil(() => GameServer.ClientConnected);
        PauseMenuWidgetSimulation pauseMenu = BattleTests.View<PauseMenuWidgetSimulation>();
        GuiScreenController screens = container.Build<GuiScreenController>();

        ProgressionTests.RunUntil(() => screens.GetShortCutMode() == ShortCutMode.AllShortCuts);
        screens.OnKeyPressed(true);
        Assert.Equal(GuiScreens.PauseMenu, screens.GetCurrentScreen());
        Click("Quit");
        Assert.True(pauseMenu.confirmQuitDialog.activeSelf);
        Assert.Equal(GameModeType.Normal.ToString(), EngineHost.LoadedScene);

        Click("ConfirmQuit/Confirm");
        Assert.False(pauseMenu.IsActive());
        ProgressionTests.RunUntil(() => EngineHost.LoadedScene == LoadingSequence.LevelSceneName);
        Assert.Contains(NetworkEvent.BonusFlushRequest, GameServer.Received);
    }

    /* The robot's headlights are on once it is in play; the light key (as the input engine hands
       it to the robot's controls) turns them off, and pressed again, on. */
    [Fact]
    public void TheLightKeyTurnsTheRobotsHeadlightsOffAndOnAgain()
    {
        IContainer container;
        MachineInputWrapper controls = TestModeRobot(out container).GetComponent<MachineInputWrapper>();
        HeadLightController headlights = container.Build<HeadLightController>();
        InputCharacterData lightKey = new InputCharacterData();
        lightKey[CharacterInputAxis.TOGGLE_LIGHT] = 1f;
        Assert.True(headlights.IsLightOn(0));

        controls.HandleCharacterInput(lightKey);
        EngineHost.Frame();
        Assert.False(headlights.IsLightOn(0));
        Assert.False(controls.GetComponentInChildren<Light>(true).enabled);

        EngineHost.Frame();
        controls.HandleCharacterInput(lightKey);
        EngineHost.Frame();
        Assert.True(headlights.IsLightOn(0));
    }

    /* The robot lying on its back once it is out of its spawn freeze: the alignment rectifier key
       (as the input engine hands it to the robot's controls) charges the pilot seat's rectifier,
       which pushes the robot up and turns it about its length to right it. */
    [Fact]
    public void TheRectifierKeyRightsTheRobotLyingOnItsBack()
    {
        IContainer container;
        Rigidbody body = TestModeRobot(out container);
        ProgressionTests.RunUntil(() => !body.isKinematic);
        body.rotation = Quaternion.AngleAxis(170f, body.transform.forward) * body.rotation;
        body.velocity = Vector3.zero;
        body.angularVelocity = Vector3.zero;
        InputCharacterData rectifierKey = new InputCharacterData();
        rectifierKey[CharacterInputAxis.PULSE_AR] = 1f;

        body.GetComponent<MachineInputWrapper>().HandleCharacterInput(rectifierKey);
        EngineHost.RunFrames(5);

        Assert.True(body.velocity.y > 0f);
        Assert.True(Mathf.Abs(Vector3.Dot(body.angularVelocity, body.transform.forward)) > 0f);
    }
}
