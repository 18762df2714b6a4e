/// <summary>
/// How a text search matches: contains, prefix, suffix or exact.
/// </summary>
public enum TextSearchMode
{
    CONTAINS,
    STARTS_WITH,
    ENDS_WITH,
    EXACT
}
