/*
 * The state of the connection to the servers. The battle's composition root makes it; nothing in
 * the code asks it for anything yet.
 */
internal sealed class NetworkConnectionMonitor
{
}
