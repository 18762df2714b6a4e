/* Stand-in for the engine's Application: the player's settings and paths, quitting (a flag that
   EngineHost reports after OnApplicationQuit went to every script), OpenURL (recorded and
   logged), the log callbacks that Debug raises, and level loads through EngineHost's scenes. */
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback logHandler;
        static LogCallback threadedLogHandler;
        static bool raisingLog;
        static bool sendingQuit;
        static bool quitCancelled;

        /* Every address OpenURL was asked to open, in order. */
        internal static readonly List<string> OpenedURLs = new List<string>();

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isWebPlayer
        {
            get { return false; }
        }

        public static string absoluteURL
        {
            get { return string.Empty; }
        }

        public static bool runInBackground { get; set; }

        public static int targetFrameRate { get; set; }

        public static string dataPath
        {
            get { return Folder("Data"); }
        }

        public static string persistentDataPath
        {
            get { return Folder("Persistent"); }
        }

        public static string loadedLevelName
        {
            get { return EngineHost.LoadedScene ?? string.Empty; }
        }

        public static void LoadLevel(string name)
        {
            EngineHost.RequestLoad(name, null);
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            AsyncOperation operation = new AsyncOperation();
            EngineHost.RequestLoad(levelName, operation);
            return operation;
        }

        public static void Quit()
        {
            if (sendingQuit)
            {
                return;
            }
            quitCancelled = false;
            sendingQuit = true;
            try
            {
                EngineHost.SendToAll("OnApplicationQuit");
            }
            finally
            {
                sendingQuit = false;
            }
            if (!quitCancelled)
            {
                EngineHost.SetQuitRequested();
            }
        }

        public static void CancelQuit()
        {
            if (sendingQuit)
            {
                quitCancelled = true;
            }
        }

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            logHandler = handler;
        }

        public static void RegisterLogCallbackThreaded(LogCallback handler)
        {
            threadedLogHandler = handler;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (raisingLog)
            {
                return;
            }
            raisingLog = true;
            try
            {
                if (logHandler != null)
                {
                    logHandler(condition, stackTrace, type);
                }
                if (threadedLogHandler != null)
                {
                    threadedLogHandler(condition, stackTrace, type);
                }
            }
            finally
            {
                raisingLog = false;
            }
        }

        internal static void Reset()
        {
            logHandler = null;
            threadedLogHandler = null;
            OpenedURLs.Clear();
            runInBackground = false;
            targetFrameRate = 0;
        }

        static string Folder(string leaf)
        {
            string path = Path.Combine(Path.GetTempPath(), "engine-standin", leaf);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
