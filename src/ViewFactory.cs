/*
 * The listener registry of a context's web-services events, as a view factory provider makes it.
 */
internal interface ViewFactory
{
}
