/// <summary>
/// Describes a match. Name, privacy, game mode, server id and rules are set once by the public
/// constructor through private setters and are exposed to callers only through getters.
/// </summary>
internal class MatchInfo
{
    private string name;

    private bool isPrivate;

    private GameModeType gameMode;

    private uint serverId;

    private GameRules rules;

    public MatchInfo(string name, bool isPrivate, GameModeType gameMode, uint serverId, GameRules rules)
    {
        SetName(name);
        SetIsPrivate(isPrivate);
        SetGameMode(gameMode);
        SetServerId(serverId);
        SetRules(rules);
    }

    /// <summary>
    /// The private parameterless constructor leaves every field at its type's default and can only
    /// be called from inside the class.
    /// </summary>
    MatchInfo()
    {
    }

    public string GetName()
    {
        return name;
    }

    private void SetName(string value)
    {
        name = value;
    }

    public bool GetIsPrivate()
    {
        return isPrivate;
    }

    private void SetIsPrivate(bool value)
    {
        isPrivate = value;
    }

    public GameModeType GetGameMode()
    {
        return gameMode;
    }

    private void SetGameMode(GameModeType value)
    {
        gameMode = value;
    }

    public uint GetServerId()
    {
        return serverId;
    }

    private void SetServerId(uint value)
    {
        serverId = value;
    }

    public GameRules GetRules()
    {
        return rules;
    }

    private void SetRules(GameRules value)
    {
        rules = value;
    }
}
