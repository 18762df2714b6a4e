/*
 * The client's connection to the web-services Photon server (static data tables, single-player
 * robot and game operations): the PhotonLobbyClient with this server's name, address keys and
 * timings. Once connected to the master it joins the web-services room, which makes it ready for
 * requests.
 */
internal sealed class WebServicesLobbyClient : PhotonLobbyClient
{
    public const string ApplicationName = "WebServicesServer";

    private const string RoomName = "WebServices";

    public WebServicesLobbyClient(string userId) : base(userId)
    {
    }

    protected override string GetFallbackServerAddress()
    {
        return StringResolver.ResolveString(85315773);
    }

    protected override string GetServerAddressKey()
    {
        return StringResolver.ResolveString(85315773);
    }

    protected override string GetGameVersion()
    {
        return ApplicationName;
    }

    protected override string GetLobbyName()
    {
        return RoomName;
    }

    protected override int GetServiceIntervalMs()
    {
        return 0;
    }

    protected override int GetAckSleepMs()
    {
        return 100;
    }

    protected override int GetPingIntervalMs()
    {
        return 1000;
    }

    protected override int GetAckThresholdMs()
    {
        return 1000;
    }

    protected override int GetMaxReconnectAttempts()
    {
        return 3;
    }

    protected override int GetReconnectDelayMs()
    {
        return 1000;
    }

    protected override bool CrashIfNoReconnect()
    {
        return false;
    }

    protected override byte GetKickEventCode()
    {
        return 99;
    }

    protected override void OnConnectedToMaster()
    {
        OpJoinRoom(GetLobbyName());
    }
}
