/*
 * What the session keeps of the premium data between loads: the premium time left at the last
 * call and when that call was made (MaxValue until loaded), and the cached tier refill values.
 */
using System;

internal sealed class PremiumCacheEntry
{
    public TimeSpan premiumRemainingTime = TimeSpan.MaxValue;
    public DateTime lastCallMadeAt;
    public int? CachedValue1;
    public int? CachedValue2;
    public int? CachedValue3;
}
