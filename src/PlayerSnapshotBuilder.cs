/// <summary>
/// Assembles a ShopEntryData from three injected services, which must all be set before
/// BuildSummary is called.
/// </summary>
internal sealed class PlayerSnapshotBuilder
{
  private AffectedCubeTracker _profileService;
  private ICubeCountTracker _gameState;
  private Mothership.RoboData _roboSpecs;
  public PlayerSnapshotBuilder()
  {
  }

  [Svelto.IoC.Inject]
  public AffectedCubeTracker ProfileService
  {
    private get
    {
      return _profileService;
    }

    set
    {
      _profileService = value;
    }
  }

  [Svelto.IoC.Inject]
  public ICubeCountTracker GameState
  {
    private get
    {
      return _gameState;
    }

    set
    {
      _gameState = value;
    }
  }

  [Svelto.IoC.Inject]
  public Mothership.RoboData RoboSpecs
  {
    private get
    {
      return _roboSpecs;
    }

    set
    {
      _roboSpecs = value;
    }
  }

  public ShopEntryData BuildSummary()
  {
    ShopEntryData entry = new ShopEntryData();
    bool firstFlag, secondFlag;
    // Only the second flag is used, and it becomes IsNew.
    GameState.GetFlags(out firstFlag, out secondFlag);
    entry.IsNew = secondFlag;
    entry.ItemId = GameState.GetLevel();
    // Price and Weight are filled through out parameters from the robot data's level and rank.
    RoboSpecs.GetLevel(out entry.Price);
    RoboSpecs.GetRank(out entry.Weight);
    entry.IsFeatured = ProfileService.HasInsideCubes();
    return entry;
  }
}
