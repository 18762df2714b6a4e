/*
 * Computes a small score from a player count and maps a status number to a display label.
 */
using System;

internal static class ScoreCalculator
{
    private static uint maxTotalNumberOfPlayers = 5u;

    private static uint additionalIndicatorMaxPlayers = 1u;

    public static uint ComputeScore(bool alwaysHidden, uint totalNumberOfPlayers)
    {
        totalNumberOfPlayers = Math.Min(totalNumberOfPlayers, maxTotalNumberOfPlayers);
        // Players are capped at 5, then score = 1 + (players - 1 when there are at least 2) + 1 if
        // alwaysHidden. So 7 hidden players give 1 + 4 + 1 = 6, and 0 or 1 player gives 1.
        int num = (int)((uint)(1 + ((totalNumberOfPlayers >= 2) ? (totalNumberOfPlayers - 1) : 0)) + (alwaysHidden ? additionalIndicatorMaxPlayers : 0));
        return Convert.ToUInt32(num);
    }

    internal static string GetRankLabel(uint enemyStatus)
    {
        // Statuses 0 and 1 share one label that is not localized, 2 to 4 each get their own
        // localized label, and any higher value gets the default.
        switch (enemyStatus)
        {
            case 0u:
            case 1u:
                return StringResolver.ResolveString(85315534);
            case 2u:
                return LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85269339));
            case 3u:
                return LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85269320));
            case 4u:
                return LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85269374));
            default:
                return LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85269347));
        }
    }
}
