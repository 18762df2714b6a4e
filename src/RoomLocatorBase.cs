/*
 * The base of the lobby's room locator; it adds nothing to it.
 */
internal abstract class RoomLocatorBase
{
}
