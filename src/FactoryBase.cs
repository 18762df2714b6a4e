/*
 * Makes the source of the web-services server's events for a context (LevelModelFactory); the
 * source's listeners are dropped again with ClearAndDetach when the context goes.
 */
internal interface FactoryBase
{
    MessageSource Create();
}

internal interface MessageSource
{
    void ClearAndDetach();
}
