/*
 * Stand-in for the EasyAntiCheat client: the anti-cheat service counts as ready at once, and the
 * user token is made once per run from a fresh id and then returned on every request.
 */
using System;

public static class EasyAntiCheatClient
{
    private static byte[] _userToken;

    public static void WaitForReady(Action onReady, Action<string> onError)
    {
        if (onReady != null)
        {
            onReady();
        }
    }

    public static byte[] GetUserToken()
    {
        if (_userToken == null)
        {
            _userToken = Guid.NewGuid().ToByteArray();
        }
        return (byte[])_userToken.Clone();
    }
}
