/*
 * Test component that tracks lobby connection state through flags. Callback methods only set the
 * flags, and Update acts on them: it clears each flag once, then either calls RegisterToLobby or
 * logs the recorded failure code. While the lobby network reports no connection and no attempt is
 * queued, a 30-second timer keeps restarting. Some handlers parse ASCII payloads split on ':' or
 * on ','.
 */
using System;
using System.Text;
using Utility;
using UnityEngine;

public sealed class LobbyClientUnityTest : MonoBehaviour, ComponentBase2
{
    bool hackPrinted = false;
    private bool initSuccess;
    private bool connectionQueued;
    /// <summary>
    /// Holds the operation code of the most recent failure, which Update logs.
    /// </summary>
    private ServerOperationCode lobbyName;
    private bool setLobbyFailure;
    private float initTime = 0f;
    /// <summary>
    /// Seconds of real time.
    /// </summary>
    private float initTimeout = 30f;

    public void OnDependenciesInjected()
    {
    }

    void Start()
    {
        initializeServices();
    }

    private void initializeServices()
    {
        initTime = Time.realtimeSinceStartup;
    }

    private void Update()
    {
        if (connectionQueued)
        {
            connectionQueued = false;
            // The success value saved by OnConnectedCallback decides whether RegisterToLobby runs.
            attemptLobbyConnection(this.initSuccess);
        }
        if (setLobbyFailure)
        {
            setLobbyFailure = false;
            Utility.Console.LogError("LobbyServiceUnityTest.SetLobbyFailure unexpected failure: " + lobbyName);
        }

        checkInitTimeout();
    }

    void attemptLobbyConnection(bool initSuccess)
    {
        if (initSuccess)
        {
            RegisterToLobby();
        }
    }

    public void RegisterToLobby()
    {
    }

    private void checkInitTimeout()
    {
        // Only resets the start time. For example, started at 10 s with no connection, it resets
        // to the current time once more than 40 s have passed, and then waits another 30 seconds.
        if (!LobbyNetwork.GetInstance().IsConnected() && !connectionQueued && Time.realtimeSinceStartup - initTime > initTimeout)
        {
            initializeServices();
        }
	}

	public void ProcessServerResponse(byte[] message)
    {
    }

    private void clientOperationSucceeded(byte[] message)
    {
        ListenForUpdate();
        syncGameState();
    }

    void syncGameState()
    {
    }

    public void ListenForUpdate()
    {
    }

    private void clientOperationFailed(byte[] message)
    {
        // Expects "prefix:detail". A prefix equal to the resolved string only logs the detail, and
        // any other prefix is treated as a lost connection.
        string errorMsg = Encoding.ASCII.GetString(message);

        string[] strings = errorMsg.Split(new char[] { ':' });
        if (string.Compare(strings[0], StringResolver.ResolveString(85285814)) == 0)
        {
            Utility.Console.LogError("ClientOperationFailed: " + strings[1]);
        }
        else
        {
            lobbyName = ServerOperationCode.LOBBY_CONNECTION_LOST;
            setLobbyFailure = true;
        }
    }

    private void serverDisconnectClient(byte[] message)
    {
        lobbyName = ServerOperationCode.LOBBY_TEMPORARILY_UNAVAILABLE;
        setLobbyFailure = true;
    }

    private void clientConnectToTestServer(byte[] message)
    {
    }

    private void storeServerAddress(byte[] message)
    {
        // Expects "host:port". Int32.Parse throws on a port that is not numeric.
        string address = Encoding.ASCII.GetString(message);
        string[] strings = address.Split(new char[] { ':' });
        string host = strings[0];
        int port = Int32.Parse(strings[1]);
        GameTime.ServerHost = host;
        GameTime.ServerPort = port;
    }

    private void serverShutdown(byte[] message)
    {
    }

    public void OnConnectedCallback(bool initSuccess)
    {
        // Only records the result; Update makes the connection attempt on its next run.
        connectionQueued = true;
        this.initSuccess = initSuccess;
    }

    public void UpdateQueuePosition(int qNumber)
    {
        // -1 means the player is not in the queue.
        if (qNumber == -1)
        {
            Utility.Console.Log("Player is not queued");
        }
        else
        {
            Utility.Console.Log("Q: " + qNumber);
        }
    }

    private void onInitializeLobbyClientFailure(Exception e)
    {
        Utility.Console.LogError("OnInitializeLobbyClientFailure: " + e);
    }

    public void HandleClientError(string eventMessage)
    {
        lobbyName = ServerOperationCode.LOBBY_CONNECTION_LOST;
        setLobbyFailure = true;
    }

    public void HandleServerShutdown()
    {
        lobbyName = ServerOperationCode.LOBBY_CONNECTION_LOST;
        setLobbyFailure = true;
    }

    private bool parseStringToTest(String input, out string ipAddr, out int port)
    {
        bool success = false;
        ipAddr = String.Empty;
        port = -1;

        // Expects "status,address,port": "0,h,80" returns true with port 80, and "1,h,80" returns
        // false but still fills both outputs. Any other field count returns false with an empty
        // address and port -1.
        String[] strings = input.Split(new char[]{ ',' });
        if (strings.Length == 3)
        {
            int result = -1;

            ipAddr = strings[1];
            port = -1;

            success = Int32.TryParse(strings[0], out result);
            success &= Int32.TryParse(strings[2], out port);

            if (success)
            {
                return result == 0;
            }
        }
        return success;
    }

    private void onGetOpenLevelsTestSuccess(string openLevels, int serverId)
    {
        // Logs only the first success per instance.
        if (!hackPrinted)
        {
            Utility.Console.Log("GetOpenLevels__OnGetOpenLevelsSuccess Lobby Client Request");
            hackPrinted = true;
        }
    }
}
