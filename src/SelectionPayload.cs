/*
 * The player's robot selection as loaded and saved by the selection requests; an empty one stands
 * for no selection made yet.
 */
internal sealed class SelectionPayload
{
}
