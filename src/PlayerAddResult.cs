/// <summary>
/// Outcome of adding a player; Success is zero and every other value names a reason for refusal.
/// </summary>
public enum PlayerAddResult
{
    Success,
    Invalid,
    GarageInvalid,
    PlatoonRequirementsInvalid,
    RankTooLow,
    MegabotCpuTooLow,
    MegabotCannotPlatoon,
    MegabotNotAllowed,
    PlatoonNotAllowed,
    PlayerLevelTooLow
}
