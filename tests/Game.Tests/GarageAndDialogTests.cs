/*
 * Garage slots, dialogs and buttons, each through the scene as the engine plays it after the
 * login, the player clicking the scene's buttons: switching garage slots shows each
 * slot's robot alone and its cube count, and the robot taken out of the garage is the selected slot's; a dialog
 * cloned from the scene's prefab answers its buttons; a click handler that throws leaves the
 * scene's other buttons working; a friend invite to a name with no account is refused;
 * the login logs the time in UTC and local time under their own names.
 */
using System;
using System.Collections.Generic;
using GameServers;
using Mothership;
using Svelto.IoC;
using UnityEngine;
using Xunit;

public class GarageAndDialogTests
{
    /* The player logged in with a robot of the given cube count in each garage slot (a pilot seat,
       a laser cannon and standard cubes in a row; none: an empty slot) and the cubes to build them. */
    static UserStore StartWithRobots(params int[] cubeCounts)
    {
        string[] names = new string[cubeCounts.Length];
        for (int i = 0; i < names.Length; i++)
        {
            names[i] = "Robot" + i;
        }
        UserStore user = MothershipTests.Start(names);
        uint pilotSeat = 2295832801u;
        uint laserCannon = 2295832803u;
        Dictionary<uint, uint> inventory = user.Table<uint, uint>(PlayerServices.Inventory);
        inventory[pilotSeat] = (uint)cubeCounts.Length;
        inventory[laserCannon] = (uint)cubeCounts.Length;
        inventory[CubeTypeID.StandardCubeID] = 20u;
        Dictionary<uint, byte[]> machines = user.Table<uint, byte[]>("machines");
        machines.Clear();
        for (int slot = 0; slot < cubeCounts.Length; slot++)
        {
            MachineModel model = new MachineModel();
            for (int i = 0; i < cubeCounts[slot]; i++)
            {
                model.GetCubes().Add(BattleTests.Cube(i == 0 ? pilotSeat : i == 1 ? laserCannon : CubeTypeID.StandardCubeID, (byte)(1 + i)));
            }
            machines[(uint)slot] = model.GetCompresesdRobotData();
        }
        return user;
    }

    /* Clicks the garage's button of an owned slot and runs until the slot is loaded. */
    static void SelectSlot(GarageView view, GarageController garage, uint slot)
    {
        foreach (GarageSlot button in view.GetComponentsInChildren<GarageSlot>(true))
        {
            if (button.gameObject != view.garageSlotObject && button.isOwned && button.slotId == slot)
            {
                UICamera.Notify(button.gameObject, "OnClick", null);
                ProgressionTests.RunUntil(() => garage.CurrentGarageSlot == slot && !garage.IsLoading());
                EngineHost.RunFrames(5);
                return;
            }
        }
        Assert.Fail("no button for slot " + slot);
    }

    [Fact]
    public void EachGarageSlotShowsItsOwnRobotAlone()
    {
        StartWithRobots(2, 4, 0);
        MothershipContext context;
        IContainer container = MothershipTests.LoadMothership(out context);
        GarageView view = MothershipTests.View<GarageView>(context);
        GarageController garage = container.Build<GarageController>();
        ChunkStorage grid = container.Build<ChunkStorage>();
        MothershipTests.Click(context, GuiScreens.Garage);

        SelectSlot(view, garage, 1u);
        Assert.Equal(4, grid.GetAllCubes().Count);
        Assert.Equal("4", view.currentNumberCubesLabel.text);
        SelectSlot(view, garage, 0u);
        Assert.Equal(2, grid.GetAllCubes().Count);
        SelectSlot(view, garage, 2u);
        Assert.Empty(grid.GetAllCubes());
        Assert.Equal("0", view.currentNumberCubesLabel.text);
    }

    [Fact]
    public void TheTestZoneTakesTheRobotOfTheSelectedSlot()
    {
        StartWithRobots(2, 4);
        MothershipContext context;
        IContainer container = MothershipTests.LoadMothership(out context);
        MothershipTests.Click(context, GuiScreens.Garage);
        SelectSlot(MothershipTests.View<GarageView>(context), container.Build<GarageController>(), 1u);
        try
        {
            MothershipTests.Click(context, GuiScreens.TestMode);
            ProgressionTests.RunUntil(() => EngineHost.LoadedScene == SceneTable.TestModeScene);

            Assert.Equal(4, new MachineModel(GameTime.GetRobots()[0].ImageData).GetCubes().GetCount());
        }
        finally
        {
            BattleTests.LeaveBattle();
        }
    }

    [Fact]
    public void TheMaintenanceNoticeInTheMothershipQuitsTheGameOnItsButton()
    {
        MothershipTests.Start("Rover");
        MothershipContext context;
        MothershipTests.LoadMothership(out context);
        MaintenanceDialogController.GetInstance().SetCallback(false, null);
        try
        {
            PlayerIOServer.SendToAll(new PlayerIOClient.Message(StringResolver.ResolveString(85279634), "back soon"));
            GenericErrorDialogue dialog = null;
            ProgressionTests.RunUntil(() => (dialog = UnityEngine.Object.FindObjectOfType<GenericErrorDialogue>()) != null);
            Assert.Equal("back soon", dialog.bodyLabel.text);
            UICamera.Notify(dialog.transform.Find("OkButton").gameObject, "OnClick", null);
            EngineHost.Frame();

            Assert.True(EngineHost.QuitRequested);
        }
        finally
        {
            // the notice handled no longer keeps the next test's session from its rooms
            MaintenanceDialogController.GetInstance().SetCallback(false, null);
        }
    }

    [Fact]
    public void AKickThatThrowsLeavesThePlatoonPanelsButtonsWorking()
    {
        SocialTests.Start();
        SocialTests.Scene scene = new SocialTests.Scene();

        scene.InPlatoon("KickButton", "nobody");
        scene.InPlatoon("InviteButton", "eve");

        SocialTests.RunUntil(() => scene.Platoon.membersLabel.text.Contains("eve [Invited]"));
    }

    [Fact]
    public void AFriendInviteToANameWithNoAccountIsRefused()
    {
        SocialTests.Start();
        SocialTests.Scene scene = new SocialTests.Scene();

        scene.Friend("AddButton", "ghost");

        SocialTests.RunUntil(() => scene.Friends.messageLabel.text == SocialTests.Reason(ServerErrorCode.INVALID_USERNAME));
        Assert.DoesNotContain("ghost", scene.Friends.friendsLabel.text);
    }

    /* The login's log, read in a time zone nine hours ahead of UTC. */
    [Fact]
    public void TheLoginLogsTheTimeInUtcAndInLocalTime()
    {
        string zone = Environment.GetEnvironmentVariable("TZ");
        System.IO.TextWriter console = Console.Out;
        System.IO.StringWriter log = new System.IO.StringWriter();
        Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
        TimeZoneInfo.ClearCachedData();
        try
        {
            Console.SetOut(log);
            LoginTests.LoadLogin();
        }
        finally
        {
            Console.SetOut(console);
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }

        Assert.InRange((Logged(log, "UTCTime:") - DateTime.UtcNow).TotalMinutes, -5.0, 5.0);
        Assert.InRange((Logged(log, "LocalTime:") - DateTime.UtcNow.AddHours(9)).TotalMinutes, -5.0, 5.0);
    }

    static DateTime Logged(System.IO.StringWriter log, string name)
    {
        foreach (string line in log.ToString().Split('\n'))
        {
            int at = line.IndexOf(" Log: " + name, StringComparison.Ordinal);
            if (at >= 0)
            {
                return DateTime.Parse(line.Substring(at + 6 + name.Length).Trim());
            }
        }
        throw new Xunit.Sdk.XunitException("no " + name + " in the log");
    }
}
