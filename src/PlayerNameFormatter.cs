/*
 * How the lobby shows the names of the other players: set off by a hyphen.
 */
internal static class PlayerNameFormatter
{
    public static string GetHyphenDisplayName(string name)
    {
        return "- " + name;
    }
}
