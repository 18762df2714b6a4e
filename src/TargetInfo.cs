/// <summary>
/// Holds a target's two ids, type, enabled flag, weapon targeting origin and tuning route. All are
/// set by the constructor and stay publicly writable.
/// </summary>
internal sealed class TargetInfo
{
  public int PrimaryId;
  public int SecondaryId;
  public WeaponTargetingData Origin;
  public TargetType Type;
  public bool IsEnabled;
  public TuningParameters Route;
  public TargetInfo(int primaryId, int secondaryId, bool isEnabled, TargetType type, WeaponTargetingData origin, TuningParameters route)
  {
    PrimaryId = primaryId;
    SecondaryId = secondaryId;
    IsEnabled = isEnabled;
    Type = type;
    Origin = origin;
    Route = route;
  }
}
