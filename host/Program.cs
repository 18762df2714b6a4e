/*
 * The engine's part and no more: registers the scenes that src/ holds, loads the one named on the
 * command line and runs the frame loop until the code quits or the frame count is reached. The log
 * goes to the console. The mothership and the battles are only ever entered logged in: for them the
 * host first plays the login scene as a player would, as the user "pilot". A battle is only ever
 * entered from the mothership, with the player's robot put in the match: for one the host waits
 * in the mothership until its loading screen is gone and clicks the button that leads there.
 *   dotnet run --project host -- <scene> [frames]
 */
using System;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        SceneTable.Register();
        string scene;
        if (args.Length == 0 || !SceneTable.Starts.TryGetValue(args[0], out scene))
        {
            Console.Error.WriteLine("usage: host <" + string.Join("|", SceneTable.Starts.Keys) + "> [frames]");
            return 2;
        }
        int frames = args.Length > 1 ? int.Parse(args[1]) : int.MaxValue;
        if (scene == SceneTable.Starts["login"])
        {
            EngineHost.LoadScene(scene);
        }
        else
        {
            LogIn();
        }
        if (EngineHost.LoadedScene != scene)
        {
            LeaveMothership(args[0]);
            for (int frame = 0; frame < 3000 && EngineHost.LoadedScene != scene; frame++)
            {
                EngineHost.Frame();
            }
        }
        int ran = EngineHost.RunFrames(frames);
        Console.WriteLine("host: " + ran + " frames, scene " + EngineHost.LoadedScene + (EngineHost.QuitRequested ? ", quit" : ""));
        return 0;
    }

    /* Types the user's name and password into the login form and clicks its button, then runs the
       frames until the login has loaded the mothership. */
    static void LogIn()
    {
        EngineHost.LoadScene(SceneTable.Starts["login"]);
        EngineHost.Frame();
        Login.Login login = UnityEngine.Object.FindObjectOfType<Login.Login>();
        login.username.value = "pilot";
        login.password.value = "pilot";
        UICamera.Notify(GameObject.Find("LoginButton"), "OnClick", null);
        for (int frame = 0; frame < 3000 && EngineHost.LoadedScene != SceneTable.Starts["mothership"]; frame++)
        {
            EngineHost.Frame();
        }
    }

    /* Waits until the mothership's loading screen has come and gone, then clicks the way to the
       battle: the top bar's test-zone button, or its fight button and then the planet dialogue's
       battle-online or practice button. */
    static void LeaveMothership(string start)
    {
        string loadingScreen = StringResolver.ResolveString(85289856);
        bool shown = false;
        for (int frame = 0; frame < 3000 && (!shown || GameObject.Find(loadingScreen) != null); frame++)
        {
            shown |= GameObject.Find(loadingScreen) != null;
            EngineHost.Frame();
        }
        if (start == "testmode")
        {
            Click("TestZoneButton");
            return;
        }
        Click("FightButton");
        EngineHost.Frame();
        if (start == "multiplayer")
        {
            UICamera.Notify(GameObject.Find("BattleOnlineButton"), "OnClick", null);
        }
        else
        {
            Click("PracticeButton");
        }
    }

    /* A click on a screen button: its listener opens its screen. */
    static void Click(string button)
    {
        GameObject.Find(button).GetComponent<UIDisplayScreenListener>().Listen(ButtonType.Confirm);
    }
}
