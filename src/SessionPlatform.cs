/*
 * The platform a player session runs on; on PC the session carries the Steam id.
 */
internal enum SessionPlatform
{
    PC,
}
