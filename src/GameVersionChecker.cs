/*
 * The rest of CheckGameVersion: GameVersionChecker is the entry the login calls to check the
 * client's build against the server's through the scene's CheckGameVersion, and
 * DownloadClientVersion, started as the scene wakes, reads the bundled build number on the first
 * frame and logs it under the component's message.
 */
using System;
using System.Collections;
using ABTesting;
using PlayerIOClient;

public sealed partial class CheckGameVersion
{
    public static class GameVersionChecker
    {
        public static void CheckLastBuild(Client client, Action<int, TestInfo> onChecked)
        {
            Instance.BeginVersionCheck(client, onChecked);
        }
    }

    private IEnumerator DownloadClientVersion()
    {
        yield return null;
        Utility.Console.Log(message + ClientVersionAsNumbers());
    }
}
