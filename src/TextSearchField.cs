/// <summary>
/// Fields that a text search covers, with ALL as zero.
/// </summary>
public enum TextSearchField
{
    ALL,
    PLAYER,
    NAME,
    DESCRIPTION
}
