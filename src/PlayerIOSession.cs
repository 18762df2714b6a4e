/*
 * Keeps one process-wide Player.IO session: the key used for every authenticate and connect call,
 * the signed-in client and the current room connection. RegisterUser, LoginUser and
 * ConnectToServer obtain a client, store the user id and pass the client through SetupClient.
 * RunWithClient and EnsureConnection wait in task-runner coroutines for that client;
 * EnsureConnection then waits out any pending join and either reuses the live connection or joins
 * a per-user room with retries, while the shared isConnecting flag keeps two joins from
 * overlapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PlayerIOClient;
using Utility;
using Console = Utility.Console;
using Debug = UnityEngine.Debug;

sealed class PlayerIOSession
{
    public bool isAvailable;
    string currentUserId;
    /// <summary>
    /// Created on the first GetInstance call; the constructor is private, so this is the only
    /// instance.
    /// </summary>
    static PlayerIOSession instance;

    PlayerIOClient.Connection currentConnection;
    PlayerIOClient.Client currentClient;
    /// <summary>
    /// True from the start of a room join until it succeeds, fails or the connection drops;
    /// WaitWhileConnecting polls it.
    /// </summary>
    bool isConnecting;
    /// <summary>
    /// Default key; IsDefaultGameKey compares against this same resolved string.
    /// </summary>
    string gameKey = StringResolver.ResolveString(85267584);

    PlayerIOSession()
    {
        // The argument that follows the matching flag replaces the key, and the settings file is
        // then skipped. If the flag is the last argument, no value follows, so the default key
        // stays and the settings file is still skipped.
        var isApiServerChangeInject = false;
        var commandLine = Environment.GetCommandLineArgs();
        for (int i = 0; i < commandLine.Length; i++)
        {
            if (isApiServerChangeInject)
            {
                Console.Log(StringResolver.ResolveString(85268314) + commandLine[i]);
                gameKey = commandLine[i];
                break;
            }
            else if (commandLine[i].CompareTo(StringResolver.ResolveString(85268348)) == 0)
            {
                isApiServerChangeInject = true;
            }
        }

        if (!isApiServerChangeInject)
        {
            if (!XmlSettingsReader.SaveFileExists())
            {
                return;
            }

            string customPlayerIoApiServer;
            if (XmlSettingsReader.TryGetSettingValue(StringResolver.ResolveString(85268335), out customPlayerIoApiServer))
            {
                gameKey = customPlayerIoApiServer;
            }
        }
    }

    public string GetUserId()
    {
        return currentUserId.ToString();
    }

    public bool IsDefaultGameKey()
    {
        return gameKey == StringResolver.ResolveString(85267584);
    }

    public static PlayerIOSession GetInstance()
    {
        if (instance == null)
        {
            CreateInstance();
        }

        return instance;
    }

    public PlayerIOClient.Client GetClient()
    {
        return currentClient;
    }

    private void SetClient(PlayerIOClient.Client client)
    {
        currentClient = client;
    }

    public bool IsConnected()
    {
        // Needs both a stored connection and one that still reports Connected; OnDisconnected
        // clears the stored one.
        return currentConnection != null && currentConnection.Connected == true;
    }

    public void RegisterUser(string userId, string token, PlayerIOClient.Callback<PlayerIOClient.Client> callback,
                   PlayerIOClient.Callback<PlayerIOClient.PlayerIOError> errorHandler)
    {
        var dic = new Dictionary<string, string>
        {
            {StringResolver.ResolveString(85323719), userId},
            {StringResolver.ResolveString(85283277), token},
            {StringResolver.ResolveString(85268242), StringResolver.ResolveString(85307837)}
        };
        // On success the stored user id is ConnectUserId with every match of the resolved pattern
        // removed, and the client is set up before the caller's callback sees it.
        Authenticate(StringResolver.ResolveString(85268266), dic, (PlayerIOClient.Client client) =>
                                   {
                                       currentUserId = Regex.Replace(client.ConnectUserId, StringResolver.ResolveString(85267465), string.Empty);
                                       SetupClient(client);
                                       callback(client);
                                   }, errorHandler);
    }

    public void LoginUser(string email, string password, PlayerIOClient.Callback<PlayerIOClient.Client> callback,
                   PlayerIOClient.Callback<PlayerIOClient.PlayerIOError> errorHandler)
    {
        var dic = new Dictionary<string, string>
        {
            {StringResolver.ResolveString(85282941), email},
            {StringResolver.ResolveString(85268263), password},
        };
        Authenticate(StringResolver.ResolveString(85288245), dic, (PlayerIOClient.Client client) =>
                                   {
                                       // Same user id cleanup and setup order as RegisterUser.
                                       currentUserId = Regex.Replace(client.ConnectUserId, StringResolver.ResolveString(85267465), string.Empty);
                                       SetupClient(client);
                                       callback(client);
                                   }, errorHandler);
    }

    void Authenticate(string playerIoLoginType, Dictionary<string, string> loginInformation, PlayerIOClient.Callback<PlayerIOClient.Client> ch,
            PlayerIOClient.Callback<PlayerIOClient.PlayerIOError> errorHandler)
    {
        // The API host is a static Player.IO setting, so it is set again before every
        // authentication and stays in force for later calls.
        PlayerIOClient.PlayerIO.ApiServerHost = StringResolver.ResolveString(85268434);
        PlayerIOClient.PlayerIO.Authenticate(gameKey, playerIoLoginType,
                                             loginInformation, null,
                                             (PlayerIOClient.Client client) =>
                                             {
                                                 Console.Log(StringResolver.ResolveString(85267515));
                                                 ch(client);
                                             }, errorHandler);
    }

    public void ConnectToServer(string userId, string connectionId, string sharedSecret, PlayerIOClient.Callback<PlayerIOClient.Client> callback,
                        PlayerIOClient.Callback<PlayerIOClient.PlayerIOError> ch)
    {

        PlayerIOClient.Callback<PlayerIOClient.Client> ph = callback;
        // The auth value is computed from the user id and shared secret; unlike the login paths,
        // the user id is stored exactly as ConnectUserId gives it.
        PlayerIOClient.PlayerIO.Connect(gameKey, connectionId, userId, PlayerIOClient.PlayerIO.CalcAuth(userId, sharedSecret), null, null, (connectedClient) =>
        {
            currentUserId = connectedClient.ConnectUserId;
            SetupClient(connectedClient);
            ph(connectedClient);
        }, ch);
    }

    public void RecoverPassword(string email, PlayerIOClient.Callback callback, PlayerIOClient.Callback<PlayerIOClient.PlayerIOError> errorHandler)
    {
        PlayerIOClient.PlayerIO.QuickConnect.SimpleRecoverPassword(gameKey, email, callback, errorHandler);
    }

    public void RunWithClient(Action<PlayerIOClient.Client> callback)
    {
        // Calls back only if a client appears within the 15-second limit of WaitUntilReady; the
        // client is set up again before the callback.
        TaskRunner.Instance.Run(WaitForClient((PlayerIOClient.Client client) =>
        {
            SetupClient(client);
            callback(client);
        }), true);
    }

    public void EnsureConnection(Action<PlayerIoMessageRouter> dataCallback, Action<Exception, bool> errorCallback)
    {
        // Two waits run in turn, first for a client and then until no join is in progress, so a
        // join started elsewhere is reused instead of starting a second one. A missing or dropped
        // connection triggers JoinRoom, whose errors reach errorCallback with true.
        TaskRunner.Instance.Run(WaitForClient((PlayerIOClient.Client client) =>
        {
            TaskRunner.Instance.Run(WaitWhileConnecting(() =>
                                          {
                                              if (currentConnection == null || !currentConnection.Connected)
                                              {
                                                  JoinRoom(client, dataCallback,
                                                    (Exception error) =>
                                                    {
                                                        errorCallback(error, true);
                                                    });
                                              }
                                              else
                                              {
                                                  dataCallback(new PlayerIoMessageRouter(currentConnection, client));
                                              }
                                          }), true);
        }), true);
    }

    void SetConnection(PlayerIOClient.Client client, Action<PlayerIoMessageRouter> dataCallback, PlayerIOClient.Connection connection)
    {
        Console.Log(StringResolver.ResolveString(85268474));
        // The handler is detached from the previous connection first so that its later disconnect
        // cannot clear the new one.
        if (currentConnection != null)
        {
            currentConnection.OnDisconnect -= OnDisconnected;
        }

        currentConnection = connection;
        currentConnection.AddOnDisconnect(OnDisconnected);
        dataCallback(new PlayerIoMessageRouter(connection, client));
    }

    void JoinRoom(PlayerIOClient.Client client, Action<PlayerIoMessageRouter> dataCallback, Action<Exception> errorCallback)
    {
        // The room id is a resolved prefix plus the user's ConnectUserId, so each user has one
        // room; a count of 3 allows three retries after the first attempt.
        var roomId = StringResolver.ResolveString(85268368) + client.ConnectUserId;
        TryJoinRoom(roomId, client, dataCallback, errorCallback, 3);
    }

    void TryJoinRoom(string roomId, PlayerIOClient.Client client, Action<PlayerIoMessageRouter> dataCallback, Action<Exception> errorCallback,
            uint retryCount)
    {
        Console.Log(StringResolver.ResolveString(85268356));
        // While the maintenance dialog reports it is handled, the join is abandoned without
        // calling either callback, and isConnecting is cleared so waiting callers can proceed.
        if (MaintenanceDialogController.GetInstance().IsHandled())
        {
            isConnecting = false;
            return;
        }

        // 接続開始。
        isConnecting = true;

        // ユーザートークンを付与して接続を行う。
        var data = new Dictionary<string, string> { { StringResolver.ResolveString(85286821), Convert.ToBase64String(EasyAntiCheatClient.GetUserToken()) } };
        client.Multiplayer.CreateJoinRoom(roomId, StringResolver.ResolveString(85268060), true, null, data,
                                          (PlayerIOClient.Connection connection) => { OnRoomConnected(roomId, client, dataCallback, errorCallback, retryCount, connection); },
                                          (PlayerIOClient.PlayerIOError error) => { ReportConnectError(errorCallback, error, roomId); });
    }

    void OnRoomConnected(string roomId, PlayerIOClient.Client client, Action<PlayerIoMessageRouter> dataCallback, Action<Exception> errorCallback,
            uint retryCount, PlayerIOClient.Connection connection)
    {
        Console.Log(StringResolver.ResolveString(85268045));
        // A connection that is not connected is retried after a delay while retryCount is above 0;
        // starting from 3, attempts run with counts 3, 2, 1 and 0, and the fourth failure is
        // reported as an error.
        if (!connection.Connected)
        {
            if (retryCount > 0)
            {
                TaskRunner.Instance.Run(RetryJoinRoom(roomId, client, dataCallback, errorCallback, retryCount), true);
            }
            else
            {
                ReportConnectError(errorCallback, new Exception(StringResolver.ResolveString(85268080)), roomId);
            }

            return;
        }

        // Only a live connection is subscribed to the maintenance dialog and stored; isConnecting
        // is cleared last, after dataCallback has run inside SetConnection.
        MaintenanceDialogController.GetInstance().Subscribe(connection);
        SetConnection(client, dataCallback, connection);
        isConnecting = false;
    }

    IEnumerator RetryJoinRoom(string roomId, PlayerIOClient.Client client, Action<PlayerIoMessageRouter> dataCallback, Action<Exception> errorCallback,
                    uint retryCount)
    {
        Console.Log(StringResolver.ResolveString(85267492));
        yield return new UnityEngine.WaitForSeconds(0.25f);
        // The count is decremented here, not in OnRoomConnected, so each retry consumes exactly
        // one.
        TryJoinRoom(roomId, client, dataCallback, errorCallback, --retryCount);
    }

    void ReportConnectError(Action<Exception> errorCallback, Exception error, string roomId)
    {
        // All reporting is queued on MainThreadCaller, so errorCallback and the isConnecting reset
        // happen when that queue runs, not inside the Player.IO callback.
        MainThreadCaller.Instance.PushAction(() =>
                                             {
                                                 Console.Log("RoomId = " + roomId + ", Play io onRoomListError = " + error.ToString());
                                                 var dic = new Dictionary<string, string>
                                                 {
                                                     {"comment", roomId},
                                                     {"playio_error", error.ToString()},
                                                 };
                                                 ErrorReporter.ReportError("ClientAuthFailed", this.GetClient().ConnectUserId, null, dic);
                                                 errorCallback(error);

                                                 isConnecting = false;
                                             });
    }

    void OnDisconnected(object sender, string message)
    {
        // Clearing the connection makes the next EnsureConnection join the room again.
        currentConnection = null;
        isConnecting = false;
    }

    IEnumerator WaitForClient(Action<PlayerIOClient.Client> callback)
    {
        return WaitUntilReady(() =>
                             {
                                 callback(GetClient());
                             }, () =>
                             {
                                 return GetClient() == null;
                             });
    }

    IEnumerator WaitWhileConnecting(Action callback)
    {
        return WaitUntilReady(callback, () =>
                             {
                                 return isConnecting == true;
                             });
    }

    IEnumerator WaitUntilReady(Action callback, Func<bool> condition)
    {
        // Polls the condition once per frame for up to 15 seconds. Once the limit passes, the loop
        // ends at the next check and the callback is never called, even if the condition became
        // false in that frame; only a SessionTimeoutException is logged.
        var limit = System.DateTime.Now.AddSeconds(15);
        var isTimeOver = false;
        while (condition() && !isTimeOver)
        {
            if (limit < System.DateTime.Now)
            {
                isTimeOver = true;
            }
            yield return null;
        }

        if (!isTimeOver)
        {
            callback();
        }
        else
        {
            Debug.LogException(new SessionTimeoutException(StringResolver.ResolveString(85267697)));
        }
    }

    void SetupClient(PlayerIOClient.Client client)
    {
        SetClient(client);

        string GateOfDevelopmentServerIpAddress;
        if (XmlSettingsReader.SaveFileExists())
        {
            if (XmlSettingsReader.TryGetSettingValue(StringResolver.ResolveString(85267999), out GateOfDevelopmentServerIpAddress))
            {
                // If the settings file names a development server, the client's multiplayer calls
                // are pointed at that host on port 8184.
                client.Multiplayer.DevelopmentServer = new PlayerIOClient.ServerEndpoint(GateOfDevelopmentServerIpAddress, 8184);
            }
        }
    }

    static void CreateInstance()
    {
        instance = new PlayerIOSession();
    }
}
