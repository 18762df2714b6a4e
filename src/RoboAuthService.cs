/*
 * The client of the account web service. Authenticate sends a user name and password and answers
 * a frame later: with the account data (the fields named by AuthKeys) when the service knows the
 * account, with the simple-login callback when the account is not migrated yet (it is kept only
 * among PlayerIO's simple users), or with the error callback when the login is refused. Migrate
 * hands the service the password hash of the last account authenticated once the simple login
 * has found its user id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameServers;
using UnityEngine;

internal sealed class RoboAuthService : MonoBehaviour
{
    public static class AuthKeys
    {
        public const string USERNAME = "username";
        public const string EQUIPPED_ACHIEVEMENTS = "equippedAchievements";
        public const string CREDENTIALS = "credentials";
        public const string TOKEN = "token";
        public const string USER_ID = "userId";
    }

    private string _username;

    public void Authenticate(string username, string password, Action<Dictionary<string, object>> onSuccess, Action onNotMigrated, Action<Exception> onError)
    {
        _username = username;
        StartCoroutine(SendAuthenticate(username, password, onSuccess, onNotMigrated, onError));
    }

    public void Migrate(string userId, string passwordHash)
    {
        StartCoroutine(SendMigrate(_username, userId, passwordHash));
    }

    private IEnumerator SendAuthenticate(string username, string password, Action<Dictionary<string, object>> onSuccess, Action onNotMigrated, Action<Exception> onError)
    {
        yield return null;
        Dictionary<string, object> reply;
        switch (AuthServer.Authenticate(username, password, out reply))
        {
            case AuthServer.Status.Ok:
                onSuccess(reply);
                break;
            case AuthServer.Status.NotMigrated:
                onNotMigrated();
                break;
            default:
                onError(new Exception(LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ServerOperationCode.LOGIN_FAIL)));
                break;
        }
    }

    private IEnumerator SendMigrate(string username, string userId, string passwordHash)
    {
        yield return null;
        AuthServer.Migrate(username, userId, passwordHash);
    }
}
