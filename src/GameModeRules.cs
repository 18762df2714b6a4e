/*
 * Groups GameModeType values into three families: Normal and Ranked count as standard, Pit as pit
 * mode, and Challenge and ClassicMode as challenge.
 */
using UnityEngine;

internal static class GameModeRules
{
    static internal bool IsStandardMode(GameModeType target)
    {
        return target == GameModeType.Normal || target == GameModeType.Ranked;
    }

    static internal bool IsPitMode(GameModeType target)
    {
        return target == GameModeType.Pit;
    }

    static internal bool IsChallengeMode(GameModeType target)
    {
        return target == GameModeType.Challenge || target == GameModeType.ClassicMode;
    }
}
