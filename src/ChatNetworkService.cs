/*
 * What the chat widget asks about the chat service: whether chat is on for this player, and the
 * chat server the player is on with its shown name (none here, so the channel title stands
 * alone).
 */
internal sealed class ChatNetworkService
{
    public bool IsChatEnabled()
    {
        return true;
    }

    public string GetActiveServerId()
    {
        return string.Empty;
    }

    public string GetServerName(string serverId)
    {
        return string.Empty;
    }
}
