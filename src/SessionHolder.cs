/// <summary>
/// Holds one CommunityItemModel in a public mutable field, with no behaviour.
/// </summary>
internal sealed class SessionHolder
{
    public CommunityItemModel Session;
}
