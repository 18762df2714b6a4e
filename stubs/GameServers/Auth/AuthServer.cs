/* Stand-in of the game's account web service, run in this process: it keeps the accounts it
   holds a password for (a BCrypt hash, as the client migrates it) and answers a login with the
   account data the client reads (user name, equipped achievements, and the PlayerIO credentials:
   a fresh token and the user id). A user it holds no password for is an account not yet migrated
   from PlayerIO's simple users; a wrong password is refused. It holds no rules of the game. */
using System;
using System.Collections.Generic;

namespace GameServers
{
    public static class AuthServer
    {
        public enum Status
        {
            Ok,
            NotMigrated,
            Refused
        }

        sealed class Account
        {
            internal string UserId;
            internal string PasswordHash;
            internal ulong SteamId;
            internal readonly List<object> EquippedAchievements = new List<object>();
        }

        /* The fields of the account data, as the client's AuthKeys names them. */
        const string USERNAME = "username";
        const string EQUIPPED_ACHIEVEMENTS = "equippedAchievements";
        const string CREDENTIALS = "credentials";
        const string TOKEN = "token";
        const string USER_ID = "userId";

        static readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();

        internal static Status Authenticate(string username, string password, out Dictionary<string, object> reply)
        {
            reply = null;
            Account account;
            if (!accounts.TryGetValue(username, out account))
            {
                return Status.NotMigrated;
            }
            if (!BCrypt.Net.BCrypt.Verify(password, account.PasswordHash))
            {
                return Status.Refused;
            }
            reply = new Dictionary<string, object>
            {
                { USERNAME, username },
                { EQUIPPED_ACHIEVEMENTS, new List<object>(account.EquippedAchievements) },
                {
                    CREDENTIALS, new Dictionary<string, object>
                    {
                        { TOKEN, Guid.NewGuid().ToString() },
                        { USER_ID, account.UserId },
                    }
                },
            };
            return Status.Ok;
        }

        internal static void Migrate(string username, string userId, string passwordHash)
        {
            Account account;
            if (!accounts.TryGetValue(username, out account))
            {
                account = new Account();
                accounts.Add(username, account);
            }
            account.UserId = userId;
            account.PasswordHash = passwordHash;
        }

        /* Links a Steam user to an account whose password matches; false when it was linked to
           that Steam user already. */
        internal static bool LinkSteam(string username, string password, ulong steamId)
        {
            Status status = Authenticate(username, password, out _);
            if (status != Status.Ok)
            {
                throw new Exception("Steam link refused: " + status);
            }
            Account account = accounts[username];
            if (account.SteamId == steamId)
            {
                return false;
            }
            account.SteamId = steamId;
            return true;
        }
    }
}
