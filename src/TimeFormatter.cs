/*
 * Turns a count of seconds into text, as minutes and seconds or as hours, minutes and seconds,
 * joining the parts with a resolved separator and padding each with a resolved number format.
 */
using UnityEngine;

internal sealed class TimeFormatter
{
    public static string FormatMinutesSeconds(float photonTime)
    {
        // Example: 125.7 seconds gives minutes 2 and seconds floor(5.7) = 5; the fraction is
        // dropped.
        int minutes = Mathf.FloorToInt(photonTime / 60f);

        int seconds = Mathf.FloorToInt(photonTime - (minutes * 60));

        return minutes + StringResolver.ResolveString(85303311)
               + seconds.ToString(StringResolver.ResolveString(85304027));
    }

    public static string FormatHoursMinutesSeconds(int photonTime)
    {
        int minutes = Mathf.FloorToInt(photonTime / 60f);

        int seconds = Mathf.FloorToInt(photonTime - (minutes * 60));

        // Example: 3725 gives minutes 62 and seconds 5, then hours 1, and minutes becomes 62 - 60
        // = 2.
        int hours = Mathf.FloorToInt(minutes / 60f);
        minutes = Mathf.FloorToInt(minutes - (hours * 60));

        return hours + StringResolver.ResolveString(85303311)
                     + minutes.ToString(StringResolver.ResolveString(85304027)) + StringResolver.ResolveString(85303311)
                     + seconds.ToString(StringResolver.ResolveString(85304027));
    }
}
