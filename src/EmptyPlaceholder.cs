/// <summary>
/// Empty type with no members, state or behaviour.
/// </summary>
internal sealed class EmptyPlaceholder
{
}
