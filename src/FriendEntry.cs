/*
 * One name on the player's friend list with its link state (invite sent, invite pending, accepted)
 * and whether that player is online. Some callers read the name as GetName, GetUsername or
 * AccountName, and set the state through UpdateStatus or SetStatus: the same values.
 */
internal sealed class FriendEntry
{
    private readonly string name;
    private FriendStatus status;
    private bool online;

    public FriendEntry(string name, FriendStatus status)
    {
        this.name = name;
        this.status = status;
    }

    public string GetName()
    {
        return name;
    }

    public string GetUsername()
    {
        return name;
    }

    public string AccountName()
    {
        return name;
    }

    public FriendStatus GetStatus()
    {
        return status;
    }

    public void UpdateStatus(FriendStatus status)
    {
        this.status = status;
    }

    public void SetStatus(FriendStatus status)
    {
        UpdateStatus(status);
    }

    public void SetIsAccepted(bool accepted)
    {
        if (accepted)
        {
            status = FriendStatus.Accepted;
        }
    }

    public bool IsOnline()
    {
        return online;
    }

    public void SetOnline(bool online)
    {
        this.online = online;
    }
}
