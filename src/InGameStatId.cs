/// <summary>
/// Identifiers for per-match statistics, from cube destruction and healing through to kill streaks;
/// None holds value zero as the default.
/// </summary>
public enum InGameStatId
{
    None,
    DestroyedCubes,
    DestroyedCubesInProtection,
    DestroyedCubesDefendingTheBase,
    Kill,
    KillAssist,
    HealCubes,
    HealAssist,
    DestroyedProtoniumCubes,
    Scout,
    Spot,
    BaseCaptureClassicMode,
    RobotDestroyed,
    Score,
    HealthPercentageBonusClassicMode,
    Points,
    CurrentKillStreak,
    BestKillStreak
}
