/*
 * What the battle knows of the platform it runs on.
 */
internal interface IPlatformData
{
}

internal sealed class PlatformData : IPlatformData
{
}
