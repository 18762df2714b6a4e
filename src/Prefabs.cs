/*
 * Names of the objects that weapons keep in their pools by name: the short-lived object that plays
 * a tesla blade's impact sound is the one every weapon plays its impact sounds from.
 */
internal static class Prefabs
{
    public static readonly string TESLA_ON_IMPACT = StringResolver.ResolveString(85288959);
}
