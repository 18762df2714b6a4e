/*
 * SessionState2's premium and cash data: the premium time and progression values (PremiumCache,
 * premiumData) and the Galaxy Cash price points.
 */
internal static partial class SessionState2
{
    public static PremiumCacheEntry PremiumCache;
    public static PremiumCacheEntry premiumData;
    public static GalaxyCashEntryPointTable GalaxyCash;
}
