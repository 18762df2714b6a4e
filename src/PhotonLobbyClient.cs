/*
 * Abstract Photon load-balancing client that connects to a game server, keeps the connection
 * serviced and re-established, and fans events and operation responses out to subscribers. A
 * connection attempt first asks a PlayerIO router for an auth token, then calls Connect with it.
 * On success a hidden Unity object pumps Service each frame, while a separate multithreaded runner
 * sends bare acks when servicing stalls. State changes route to OnConnectedToMaster, HandleJoined
 * or HandleDisconnected, which complete, retry or abort the callbacks queued by JoinLobby and
 * JoinRoom. Subclasses supply the address keys, timings, reconnect limits and kick event code.
 */
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using PlayerIOClient;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

internal abstract class PhotonLobbyClient : LoadBalancingClient
{
    //login complete
    Action m_RoomConnectedCallback;
    //the operation errored
    Action m_RoomFinishedCallback;
    /// <summary>
    /// Read from the settings file when it exists and has the key, otherwise from the localized
    /// string table; the constructor throws if neither gives a value.
    /// </summary>
    private readonly string m_gameID;
    private readonly string m_clientID;
    /// <summary>
    /// True from ConnectToServer until the attempt joins, aborts or fails; ReconnectIfIdle checks
    /// it so that a second attempt is not started on top of a running one.
    /// </summary>
    private bool m_isConnecting;
    private Svelto.Tasks.MultiThreadRunner m_physicalRunner;
    private GameObject m_monobehaviorGameObject;
    /// <summary>
    /// Cleared by a kick event or by a failed response with code 226; once false, recoverable
    /// disconnects abort instead of retrying.
    /// </summary>
    private bool m_reconnect;
    /// <summary>
    /// Incremented by every ConnectToServer call and reset by ReconnectIfIdle and on joining;
    /// HandleDisconnected compares it with GetMaxReconnectAttempts.
    /// </summary>
    int m_reconnectionAttempts;
    /// <summary>
    /// Time of the last Service call, written by PumpQueue on the main thread and read by
    /// HeartBeating on another thread, so both go through _lock.
    /// </summary>
    DateTime lastService;
    /// <summary>
    /// Set for a deliberate disconnect (shutdown or kick) so HandleDisconnected neither retries nor
    /// throws; ConnectToServer clears it again.
    /// </summary>
    bool Disconnecting;
    private PhotonConnectionMonobehavior m_monobehavior;

    /// <summary>
    /// Room dispatchers and message buses held weakly; dead entries are pruned while events are
    /// dispatched.
    /// </summary>
    protected List<WeakReference> weakSubscribers = new List<WeakReference>();
    /// <summary>
    /// Held strongly until the next disconnect, which disconnects and then clears them all.
    /// </summary>
    protected List<OperationCallbackManager> lobbySubscribers = new List<OperationCallbackManager>();
    private readonly object _lock = new object();

    protected abstract string GetFallbackServerAddress();
    protected abstract string GetServerAddressKey();
    protected abstract string GetGameVersion();
    protected abstract string GetLobbyName();
    protected abstract int GetServiceIntervalMs();
    protected abstract int GetAckSleepMs();
    protected abstract int GetPingIntervalMs();
    protected abstract int GetAckThresholdMs();
    protected abstract int GetMaxReconnectAttempts();
    protected abstract int GetReconnectDelayMs();
    protected abstract bool CrashIfNoReconnect();
    protected abstract byte GetKickEventCode();
    protected abstract void OnConnectedToMaster();

    /// <summary>
    /// The game ID and the state handler are set up before ConnectToServer, because the attempt
    /// reads m_gameID and its state changes arrive through OnStateChangeAction.
    /// </summary>
    protected PhotonLobbyClient(string envAddr, ConnectionProtocol currentProtocol = ConnectionProtocol.Udp) : base(currentProtocol)
    {
        if (!(XmlSettingsReader.SaveFileExists() && XmlSettingsReader.TryGetSettingValue(GetServerAddressKey(), out m_gameID)))
            if (!StringTable.TryGetLocalized<string>(GetFallbackServerAddress(), out m_gameID))
                throw new Exception(StringResolver.ResolveString(85270065) + GetGameVersion());

        this.m_clientID = envAddr;
        m_reconnect = true;
        m_reconnectionAttempts = 0;
        // Only these three states are acted on; every other state change is ignored here.
        OnStateChangeAction = (ClientState x) =>
        {
            switch (x)
            {
                case ClientState.ConnectedToMaster: OnConnectedToMaster(); break;
                case ClientState.Joined: HandleJoined(); break;
                case ClientState.Disconnected: HandleDisconnected(); break;
            }
        };
        //connect on load
        ConnectToServer(envAddr, m_gameID, GetGameVersion(), GetLobbyName());
    }

    public bool IsJoined()
    {
        return State == ClientState.Joined;
    }

    public string GetUserName()
    {
        // Uses the address passed to the constructor when it is non-empty, otherwise the PlayerIO
        // session's user ID.
        if (!string.IsNullOrEmpty(m_clientID))
            return m_clientID;

        return PlayerIOSession.GetInstance().GetUserId();
    }

    /// <summary>
    /// Creates the hidden GameObject at most once and keeps it across scene loads; destroying it
    /// later runs ShutdownClient through the component's OnDestroy.
    /// </summary>
    private void TryCreateMonobehavior()
    {
        if (m_monobehaviorGameObject != null)
            return;

        m_monobehaviorGameObject = new GameObject(StringResolver.ResolveString(85270220));
        m_monobehaviorGameObject.hideFlags = HideFlags.HideInHierarchy;
        UnityEngine.Object.DontDestroyOnLoad(m_monobehaviorGameObject);

        m_monobehavior = m_monobehaviorGameObject.AddComponent<PhotonConnectionMonobehavior>();
        m_monobehavior.OnDestroyedAction += ShutdownClient;
    }

    /// <summary>
    /// When joined, a new OperationCallbackManager is handed back at once. Otherwise a retry of
    /// this same call is queued for HandleJoined, a connection is started unless one is already
    /// running, and the error callback is queued for the abort paths.
    /// </summary>
    public void JoinLobby(Action<OperationCallbackManager> finishedbackcall, Action<Exception> errorCallback)
    {
        if (IsJoined())
        {
            OperationCallbackManager lobby = new OperationCallbackManager(this);
            lobbySubscribers.Add(lobby);
            finishedbackcall(lobby);
        }
        else
        {
            m_RoomConnectedCallback += () => JoinLobby(finishedbackcall, errorCallback);
            ReconnectIfIdle();
            if (errorCallback != null)
                m_RoomFinishedCallback += () => errorCallback(new Exception(StringResolver.ResolveString(85270421) + DisconnectedCause));
        }
    }

    /// <summary>
    /// Works like JoinLobby, but the room is tracked only weakly, and when not joined the retry is
    /// queued without starting a connection or registering an error callback.
    /// </summary>
    public void JoinRoom(Action<EventDispatcherBase> finishedbackcall, Action<Exception> errorCallback)
    {
        if (IsJoined())
        {
            EventDispatcherBase room = new EventDispatcherBase(this);
            weakSubscribers.Add(new WeakReference(room));
            finishedbackcall(room);
        }
        else
        {
            m_RoomConnectedCallback += () => JoinRoom(finishedbackcall, errorCallback);
        }
    }

    public void RegisterSubscriber(MessageBus r)
    {
        weakSubscribers.Add(new WeakReference(r));
    }

    public void ReconnectIfIdle()
    {
        if (!m_isConnecting)
        {
            m_reconnectionAttempts = 0;
            ConnectToServer(GetUserName(), m_gameID, GetGameVersion(), GetLobbyName());
        }
    }

    public void UnregisterRoom(EventDispatcherBase room)
    {
        // Removes the first weak entry whose target is this room; when none matches, Find yields
        // null and Remove changes nothing.
        weakSubscribers.Remove(weakSubscribers.Find(t => t.Target == room));
    }

    public void UnregisterLobby(OperationCallbackManager r)
    {
        lobbySubscribers.Remove(r);
    }

    public void ShutdownClient()
    {
        // Setting this before Disconnect makes the resulting HandleDisconnected skip both the
        // retry and the crash.
        Disconnecting = true;
        Disconnect();

        if (m_physicalRunner != null)
        {
            m_physicalRunner.StopAllCoroutines();
            m_physicalRunner = null;
        }

        //forget
        weakSubscribers.Clear();
    }

    public void SendOperation(OperationRequest operationRequest, Action<Exception> ErrorCallback, bool messageAck, byte channelId)
    {
        // Operations are sent only while joined; otherwise the failure goes straight to
        // ErrorCallback and nothing is queued.
        if (IsJoined())
            SendFailiure(operationRequest, ErrorCallback, messageAck, channelId);
        else
            ErrorCallback(new Exception(StringResolver.ResolveString(85270254) + GetGameVersion()));
    }

    protected virtual void HandleJoined()
    {
        m_isConnecting = false;

        Utility.Console.Log(StringResolver.ResolveString(85270166));

        // Error callbacks are dropped before anything else runs, so no pending join can be failed
        // once the client has joined.
        m_RoomFinishedCallback = null;
        m_reconnectionAttempts = 0;

        foreach (var handle in weakSubscribers)
        {
            var t = handle.Target as EventDispatcherBase;
            if (t != null)
                t.RaiseConnect();
        }

        // Each queued JoinLobby or JoinRoom retry now sees IsJoined as true and completes
        // directly, adding no new callbacks; both chains are then cleared so nothing runs twice.
        if (m_RoomConnectedCallback != null)
            m_RoomConnectedCallback();
        m_RoomConnectedCallback = null;
        m_RoomFinishedCallback = null;
    }

    protected virtual void HandleDisconnected()
    {
        foreach (var handle in weakSubscribers)
        {
            var t = handle.Target as EventDispatcherBase;
            if (t != null)
                t.RaiseDisconnect();
        }

        // Walks a snapshot so the list may change while lobbies are being disconnected.
        foreach (OperationCallbackManager lobby in lobbySubscribers.ToArray())
        {
            lobby.Disconnect();
        }
        lobbySubscribers.Clear();

        if (m_physicalRunner != null)
        {
            m_physicalRunner.StopAllCoroutines();
            m_physicalRunner = null;
        }

        DisconnectCause cause = DisconnectedCause;
        bool doAbort = false;
        // Recoverable causes retry after a delay while reconnecting is allowed, attempts remain
        // and the disconnect was not deliberate; authentication failures always abort; any other
        // cause leaves doAbort false and nothing further happens. With a maximum of 3, the
        // constructor's attempt makes the count 1, two timed-out retries raise it to 2 and then 3,
        // and the next timeout aborts since 3 < 3 is false.
        switch (cause)
        {
            case DisconnectCause.None:
            case DisconnectCause.DisconnectByServerUserLimit:
            case DisconnectCause.ExceptionOnConnect:
            case DisconnectCause.DisconnectByServer:
            case DisconnectCause.TimeoutDisconnect:
            case DisconnectCause.Exception:
            case DisconnectCause.MaxCcuReached:
            case DisconnectCause.InvalidRegion:
            case DisconnectCause.OperationNotAllowedInCurrentState:
                if (m_reconnect && m_reconnectionAttempts < GetMaxReconnectAttempts() && !Disconnecting)
                {
                    Utility.Console.LogWarning(string.Format(StringResolver.ResolveString(85270199), GetGameVersion(), cause));
                    // The delay runs as a coroutine on the shared task runner rather than blocking
                    // inside this handler.
                    TaskRunner.Instance.Run(TryReconnectionCooldown(), true);
                }
                else
                    doAbort = true;
                break;
            //reconection will fail
            case DisconnectCause.InvalidAuthentication:
            case DisconnectCause.CustomAuthenticationFailed:
                doAbort = true;
                break;
        }

        // Aborting fails pending joins, drops both callback chains and destroys the helper object,
        // whose OnDestroy then runs ShutdownClient; the throw happens only for a non-deliberate
        // disconnect when the subclass asks for it.
        if (doAbort)
        {
            m_isConnecting = false;
            if (m_RoomFinishedCallback != null)
                m_RoomFinishedCallback();

            m_RoomFinishedCallback = null;
            m_RoomConnectedCallback = null;

            if (m_monobehaviorGameObject != null)
            {
                UnityEngine.Object.Destroy(m_monobehaviorGameObject);
                m_monobehaviorGameObject = null;
                m_monobehavior = null;
            }
            if (!Disconnecting && CrashIfNoReconnect())
            {
                throw new Exception(string.Format(StringResolver.ResolveString(85268854), GetGameVersion(), cause));
            }
        }
    }

    /// <summary>
    /// Waits GetReconnectDelayMs converted to seconds (2500 ms gives 2.5 s). Unlike ReconnectIfIdle
    /// it keeps the attempt count, so repeated retries reach the limit.
    /// </summary>
    private IEnumerator TryReconnectionCooldown()
    {
        yield return new WaitForSeconds(GetReconnectDelayMs() / 1000f);
        ConnectToServer(GetUserName(), m_gameID, GetGameVersion(), GetLobbyName());
    }

    /// <summary>
    /// Every caller here passes GetGameVersion() as region and GetLobbyName() as connectionType;
    /// both reach Connect unchanged through OnMasterInfoFound.
    /// </summary>
    protected void ConnectToServer(string playerToken, string gameID, string region, string connectionType)
    {
        Disconnecting = false;
        m_isConnecting = true;
        m_reconnectionAttempts++;

        TryGetConnectionInfo((connectionToken) =>
        {
            OnMasterInfoFound(connectionToken, playerToken, gameID, region, connectionType);
        });
    }

    /// <summary>
    /// Ensures a PlayerIO connection, registers the auth handler and sends the user name; the token
    /// arrives asynchronously through HandleAuthMessage. Both failure paths, the send's exception
    /// callback and the connection error, reset m_isConnecting and then fire and drop the pending
    /// join callbacks.
    /// </summary>
    private void TryGetConnectionInfo(Action<string> onToken)
    {
        PlayerIOSession.GetInstance().EnsureConnection(
            (PlayerIoMessageRouter router) =>
            {
                router.RegisterHandlers(new string[] { StringResolver.ResolveString(85270441) },
                    (object sender, Message message) => HandleAuthMessage(message, onToken));
                Message request = Message.Create(StringResolver.ResolveString(85270441), new object[] { GetUserName() });
                router.SendWithCallback(request, (Exception ex) =>
                {
                    Utility.Console.LogWarning(StringResolver.ResolveString(85270045));
                    m_isConnecting = false;
                    if (m_RoomFinishedCallback != null)
                        m_RoomFinishedCallback();
                    m_RoomFinishedCallback = null;
                    m_RoomConnectedCallback = null;
                });
            },
            (Exception ex, bool handled) =>
            {
                Utility.Console.LogWarning(StringResolver.ResolveString(85270108));
                m_isConnecting = false;
                if (m_RoomFinishedCallback != null)
                    m_RoomFinishedCallback();
                m_RoomFinishedCallback = null;
                m_RoomConnectedCallback = null;
            });
    }

    /// <summary>
    /// Only the token message continues the connection; the two error message types show a blocking
    /// window whose button quits the application; any other type throws.
    /// </summary>
    private void HandleAuthMessage(Message message, Action<string> onToken)
    {
        string type = message.Type;
        if (type == StringResolver.ResolveString(85270441))
        {
            onToken((string)message[0]);
            return;
        }
        if (type == StringResolver.ResolveString(85315899) || type == StringResolver.ResolveString(85315886))
        {
            ErrorWindow.ShowErrorWindow(new GenericErrorData(
                LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85296619)),
                (string)message[0],
                LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85313919)),
                ApplicationQuitter.QuitApplication), true);
            return;
        }
        throw new Exception(StringResolver.ResolveString(85270141));
    }

    protected virtual void OnMasterInfoFound(string connectionToken, string playerToken, string gameID, string region, string connectionType)
    {
        // Lobby auto-join is turned off before connecting.
        AutoJoinLobby = false;
        if (Connect(gameID, region, connectionType, playerToken, new AuthenticationValues() { AuthParameters = connectionToken }))
        {
            Utility.Console.Log(StringResolver.ResolveString(85268790));
            TryCreateMonobehavior();
            // Stopping first prevents two pumps running side by side after a reconnect, because
            // the helper object survives between attempts.
            m_monobehavior.StopAllCoroutines();
            m_monobehavior.StartCoroutine(PumpQueue());
            // The heartbeat runner is created only when none exists; shutdown and disconnect null
            // it so the next success starts a fresh one.
            if (m_physicalRunner == null)
            {
                m_physicalRunner = new Svelto.Tasks.MultiThreadRunner();
                m_physicalRunner.StartCoroutine(HeartBeating());
            }
            loadBalancingPeer.TimePingInterval = GetPingIntervalMs();
        }
        else
        {
            Utility.Console.LogWarning(StringResolver.ResolveString(85268944));
            m_isConnecting = false;
            if (m_RoomFinishedCallback != null)
                m_RoomFinishedCallback();
            m_RoomFinishedCallback = null;
            m_RoomConnectedCallback = null;
        }
    }

    /// <summary>
    /// Runs every frame on the helper MonoBehaviour but calls Service only after more than
    /// GetServiceIntervalMs; with 50 ms and 16 ms frames that is the fourth frame, at 64 ms.
    /// </summary>
    private IEnumerator PumpQueue()
    {
        while (true)
        {
            if ((DateTime.Now - lastService).TotalMilliseconds > GetServiceIntervalMs())
            {
                Service();
                lock (_lock)
                    lastService = DateTime.Now;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Runs on the multithread runner, so Thread.Sleep blocks only that thread. When Service has
    /// not run for longer than GetAckThresholdMs, for example while the main thread is stalled,
    /// only acknowledgements are sent.
    /// </summary>
    private IEnumerator HeartBeating()
    {
        while (true)
        {
            DateTime lastServiceTime;
            lock (_lock)
                lastServiceTime = lastService;

            if ((DateTime.Now - lastServiceTime).TotalMilliseconds > GetAckThresholdMs())
            {
                loadBalancingPeer.SendAcksOnly();
            }

            Thread.Sleep(GetAckSleepMs());
            yield return null;
        }
    }

    /// <summary>
    /// Both branches send reliably; only when messageAck is true are the channel and the extra flag
    /// passed. A false result means the peer did not accept the operation, which is logged and
    /// reported through ErrorCallback.
    /// </summary>
    private void SendFailiure(OperationRequest operationRequest, Action<Exception> ErrorCallback, bool messageAck, byte channelId)
    {
        bool result = false;
        if (messageAck)
            result = loadBalancingPeer.OpCustom(operationRequest.OperationCode, operationRequest.Parameters, true, channelId, messageAck);
        else
            result = loadBalancingPeer.OpCustom(operationRequest.OperationCode, operationRequest.Parameters, true);

        if (!result)
        {
            Utility.Console.LogWarning(StringResolver.ResolveString(85268980));
            ErrorCallback(new Exception(StringResolver.ResolveString(85268887)));
        }
    }

    public override void OnOperationResponse(OperationResponse operationResponse)
    {
        // Only responses carrying parameter key 0 go to the lobby subscribers, each over a
        // snapshot of the list.
        if (operationResponse.Parameters.ContainsKey(0))
        {
            foreach (OperationCallbackManager lobby in lobbySubscribers.ToArray())
            {
                lobby.HandleResponse(operationResponse);
            }
        }
        // A failed code-226 response turns reconnecting off before disconnecting, so the
        // disconnect that follows will not retry.
        if (operationResponse.OperationCode == 226 && operationResponse.ReturnCode != 0)
        {
            Utility.Console.LogError(string.Format(StringResolver.ResolveString(85268913), GetGameVersion(), operationResponse.ReturnCode));
            m_reconnect = false;
            Disconnect();
        }

        // The base handler runs last for every response, including the failed ones above.
        base.OnOperationResponse(operationResponse);
    }

    public override void OnEvent(EventData photonEvent)
    {
        // A kick marks the PlayerIO session available, blocks reconnecting, disconnects
        // deliberately and shows a window that quits; it returns early, so neither subscribers nor
        // the base handler see the event.
        if (photonEvent.Code == GetKickEventCode())
        {
            PlayerIOSession.GetInstance().isAvailable = true;
            m_reconnect = false;
            Disconnecting = true;
            Disconnect();
            ErrorWindow.ShowErrorWindow(new GenericErrorData(
                LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85268606)).Replace(StringResolver.ResolveString(85268580), GetGameVersion()),
                LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85268502)),
                LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85313919)),
                ApplicationQuitter.QuitApplication), true);
            return;
        }
        // Dead references are collected during the loop and removed afterwards; the loop walks a
        // snapshot because dispatch may change the list.
        var removetheseWeakrefernecs = new List<WeakReference>();
        foreach (var handle in weakSubscribers.ToArray())
        {
            var t = handle.Target as EventDispatcherBase;
            if (t != null)
            {
                t.DispatchEvent(photonEvent);
            }
            else
            {
                removetheseWeakrefernecs.Add(handle);
            }
        }
        foreach (var w in removetheseWeakrefernecs)
        {
            weakSubscribers.Remove(w);
        }

        base.OnEvent(photonEvent);
    }

    public override void DebugReturn(DebugLevel level, string message)
    {
        // Only warnings and errors are logged, errors also go to analytics, and other levels are
        // dropped.
        switch (level)
        {
            case DebugLevel.WARNING:
                Utility.Console.LogWarning(StringResolver.ResolveString(85268529) + GetGameVersion() + StringResolver.ResolveString(85309463) + message);
                break;
            case DebugLevel.ERROR:
                Utility.Console.LogError(message);
                ErrorReporter.SendErrorAnalytic(message, null, null, null);
                break;
        }
    }

    /// <summary>
    /// Lives on the hidden GameObject; its OnDestroy runs OnDestroyedAction once and then clears
    /// it.
    /// </summary>
    private sealed class PhotonConnectionMonobehavior : MonoBehaviour
    {
        public Action OnDestroyedAction;

        private void OnDestroy()
        {
            if (OnDestroyedAction != null)
            {
                OnDestroyedAction();
                OnDestroyedAction = null;
            }
        }
    }
}
