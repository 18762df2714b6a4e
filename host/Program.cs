/*
 * The engine's part and no more: registers the scenes that src/ holds, loads the one named on the
 * command line and runs the frame loop until the code quits or the frame count is reached. The log
 * goes to the console.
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
        EngineHost.LoadScene(scene);
        int ran = EngineHost.RunFrames(frames);
        Console.WriteLine("host: " + ran + " frames, scene " + EngineHost.LoadedScene + (EngineHost.QuitRequested ? ", quit" : ""));
        return 0;
    }
}
