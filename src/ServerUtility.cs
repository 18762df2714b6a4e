/// <summary>
/// Builds a server level name by appending a resolved string to the page string.
/// </summary>
public static class ServerUtility
{
    public static string GetServerLevelName(string serverPageString)
    {
        return serverPageString + StringResolver.ResolveString(85251262);
    }
}
