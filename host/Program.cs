/*
 * The engine's part and no more: registers the scenes that src/ holds, loads the one named on the
 * command line and runs the frame loop until the code quits or the frame count is reached. The log
 * goes to the console. The mothership and the battles are only ever entered logged in: for them the
 * host first plays the login scene as a player would, as the user "pilot".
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
        if (scene != SceneTable.Starts["login"])
        {
            LogIn();
        }
        if (EngineHost.LoadedScene != scene)
        {
            EngineHost.LoadScene(scene);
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
}
