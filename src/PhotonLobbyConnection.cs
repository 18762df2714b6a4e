/*
 * The client's connection to the social Photon server (friends, platoons, social settings): the
 * PhotonLobbyClient with this server's name, address keys and timings. Once connected to the
 * master it joins the social room, which makes it ready for requests and events.
 */
internal sealed class PhotonLobbyConnection : PhotonLobbyClient
{
    public const string ApplicationName = "SocialServer";

    private const string RoomName = "Social";

    public PhotonLobbyConnection(string userId) : base(userId)
    {
    }

    protected override string GetFallbackServerAddress()
    {
        return StringResolver.ResolveString(85315826);
    }

    protected override string GetServerAddressKey()
    {
        return StringResolver.ResolveString(85315826);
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
