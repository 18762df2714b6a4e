/// <summary>
/// Lazily created single instance, made on the first GetInstance call without locking. It owns one
/// lobby connection, built on first use from the session's user id and then reused by the profile,
/// session and service calls.
/// </summary>
internal sealed class GameServiceProxy : PresenterBase
{
    private static GameServiceProxy _instance;

    private GameServiceProxy()
    {
    }

    static GameServiceProxy()
    {
    }

    public static GameServiceProxy GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameServiceProxy();
        }

        return _instance;
    }

    public void RequestProfile(System.Action<OperationCallbackManager> onSuccess, System.Action<System.Exception> onFailure)
    {
        if (context == null)
        {
            // Only the first of the three calls creates the connection; later calls reuse it
            // whatever the session's user id is by then.
            context = new PhotonLobbyConnection(PlayerIOSession.GetInstance().GetUserId());
        }

        context.JoinLobby(onSuccess, onFailure);
    }

    public void RequestSessionData(System.Action<EventDispatcherBase> onSuccess, System.Action<System.Exception> onFailure)
    {
        if (context == null)
        {
            context = new PhotonLobbyConnection(PlayerIOSession.GetInstance().GetUserId());
        }

        context.JoinRoom(onSuccess, onFailure);
    }

    public PhotonLobbyClient GetService()
    {
        if (context == null)
        {
            context = new PhotonLobbyConnection(PlayerIOSession.GetInstance().GetUserId());
        }

        // Returns null if the shared context is not a PhotonLobbyConnection.
        return context as PhotonLobbyConnection;
    }
}
