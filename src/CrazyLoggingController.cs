/*
 * The verbose framework logging, which the mothership's root builds when the process that asks
 * for it runs; the code asks nothing of it.
 */
internal sealed class CrazyLoggingController
{
}
