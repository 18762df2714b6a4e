/* Stand-in for PlayerIO's static entry point: authentication and connection of a client against
   the in-process stand-in of the game's servers (GameServers.PlayerIOServer). Results come back
   through the callbacks on the engine's frame loop, never inside the call. */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using GameServers;

namespace PlayerIOClient
{
    public static class PlayerIO
    {
        static readonly QuickConnect quickConnect = new QuickConnect();

        public static string ApiServerHost { get; set; }

        public static QuickConnect QuickConnect
        {
            get { return quickConnect; }
        }

        public static void Authenticate(string gameId, string connectionId, Dictionary<string, string> authenticationArguments,
                                        string[] playerInsightSegments, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
        {
            Dictionary<string, string> arguments = authenticationArguments == null
                ? new Dictionary<string, string>()
                : new Dictionary<string, string>(authenticationArguments);
            Run(() => new Client(PlayerIOServer.Authenticate(gameId, connectionId, arguments)), successCallback, errorCallback);
        }

        public static void Connect(string gameId, string connectionId, string userId, string auth, string partnerId,
                                   string[] playerInsightSegments, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
        {
            Run(() => new Client(PlayerIOServer.Connect(gameId, connectionId, userId, auth)), successCallback, errorCallback);
        }

        /* The auth value of a user for a connection with a shared secret: the current unix time and
           the HMAC-SHA1 of "time:userId" keyed with the secret, in hex. */
        public static string CalcAuth(string userId, string sharedSecret)
        {
            string unixTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(sharedSecret ?? string.Empty)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(unixTime + ":" + userId));
                StringBuilder hex = new StringBuilder(unixTime).Append(':');
                for (int i = 0; i < hash.Length; i++)
                {
                    hex.Append(hash[i].ToString("x2"));
                }
                return hex.ToString();
            }
        }

        /* Runs a request against the server now and queues its result or its error for the frame
           loop. */
        internal static void Run<T>(Func<T> request, Callback<T> successCallback, Callback<PlayerIOError> errorCallback)
        {
            T result;
            try
            {
                result = request();
            }
            catch (PlayerIOError error)
            {
                CallbackQueue.Post(() =>
                {
                    if (errorCallback != null)
                    {
                        errorCallback(error);
                    }
                });
                return;
            }
            CallbackQueue.Post(() =>
            {
                if (successCallback != null)
                {
                    successCallback(result);
                }
            });
        }
    }
}
