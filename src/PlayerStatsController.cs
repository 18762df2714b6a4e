/// <summary>
/// Drives a modal player-statistics screen. Enter shows the bound view and requests stats through
/// the injected factory. The asynchronous answer copies each stat pair it finds into fields and
/// onto the view. BindScreen must be called before Enter, Exit or IsActive, since each uses the
/// screen directly. IsDataLoaded turns true after a successful answer and false after a failure.
/// Open, Close and IsOpen forward to Enter, Exit and IsActive.
/// </summary>
internal sealed class PlayerStatsController : IGuiScreen, Svelto.Context.IWaitForFrameworkDestruction, Svelto.ES.Legacy.IComponent
{
  private Mothership.PlayerStatsScreen _screen;
  /// <summary>
  /// Last loaded values, kept per stat as a count plus its robot specs.
  /// </summary>
  private string _killCount;
  private string _assistCount;
  private string _damageCount;
  private string _healCount;
  private string _bestScore;
  private string _killSpecs;
  private string _assistSpecs;
  private string _damageSpecs;
  private string _healSpecs;
  private string _bestScoreSpecs;
  private bool _dataLoaded;
  private GuiScreenController _screenNavigator;
  private Svelto.ServiceLayer.IServiceRequestFactory _requestFactory;
  private ICubeCountTracker _gameState;
  /// <summary>
  /// Starts as a no-op lambda. AddCloseHandler and RemoveCloseHandler change it under the instance
  /// lock.
  /// </summary>
  private System.Action _onClose = new System.Action(() =>
  {
    return;
  });

  public PlayerStatsController()
  {
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
  public void AddCloseHandler(System.Action handler)
  {
    _onClose += handler;
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
  public void RemoveCloseHandler(System.Action handler)
  {
    _onClose -= handler;
  }

  [Svelto.IoC.Inject]
  public GuiScreenController ScreenNavigator
  {
    private get
    {
      return _screenNavigator;
    }

    set
    {
      _screenNavigator = value;
    }
  }

  [Svelto.IoC.Inject]
  public Svelto.ServiceLayer.IServiceRequestFactory RequestFactory
  {
    private get
    {
      return _requestFactory;
    }

    set
    {
      _requestFactory = value;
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

  public GuiScreens GetScreen()
  {
    return GuiScreens.PlayerStatsScreen;
  }

  public TopBarStyle GetTopBarStyle()
  {
    return TopBarStyle.FullScreenInterface;
  }

  public ShortCutMode GetShortCutMode()
  {
    return ShortCutMode.OnlyGUINoSwitching;
  }

  public bool IsModal()
  {
    return true;
  }

  public bool IsDataLoaded()
  {
    return _dataLoaded;
  }

  public void RequestStats()
  {
    IPlayerStatsRequest request = RequestFactory.Create<IPlayerStatsRequest>();
    // Success goes to OnStatsLoaded and failure to OnStatsFailed. Each Enter builds a fresh
    // request, so re-entering the screen reloads the stats.
    request.SetAnswer(new Svelto.ServiceLayer.ServiceAnswer<System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>>(new System.Action<System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>>(OnStatsLoaded), new System.Action<Svelto.ServiceLayer.ServiceBehaviour>(OnStatsFailed)));
    request.Execute();
  }

  public void BindScreen(Mothership.PlayerStatsScreen screen)
  {
    _screen = screen;
  }

  public void OnFrameworkDestroyed()
  {
  }

  public bool IsActive()
  {
    return _screen.IsActive();
  }

  public ScreenResult Enter()
  {
    _screen.Show();
    RequestStats();
    // Returns the default result without waiting for the request. The view is filled when the
    // answer arrives.
    return default(ScreenResult);
  }

  public bool Exit()
  {
    _screen.Hide();
    return true;
  }

  /// <summary>
  /// Each stat is looked up by its own key as a list where item 0 is the count and item 1 the robot
  /// specs. A missing key leaves that stat's fields and view unchanged. _dataLoaded is set even
  /// when no key matched.
  /// </summary>
  private void OnStatsLoaded(System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> stats)
  {
    System.Collections.Generic.List<string> values;
    if (stats.TryGetValue(StringResolver.ResolveString(85276171), out values))
    {
      _killCount = values[0];
      _killSpecs = values[1];
      _screen.SetKillCountAndRobotSpecs(_killCount, _killSpecs);
    }

    if (stats.TryGetValue(StringResolver.ResolveString(85276167), out values))
    {
      _assistCount = values[0];
      _assistSpecs = values[1];
      _screen.SetAssistCountAndRoboSpecs(_assistCount, _assistSpecs);
    }

    if (stats.TryGetValue(StringResolver.ResolveString(85276209), out values))
    {
      _damageCount = values[0];
      _damageSpecs = values[1];
      _screen.SetDamageCountAndRoboSpecs(_damageCount, _damageSpecs);
    }

    if (stats.TryGetValue(StringResolver.ResolveString(85276194), out values))
    {
      _healCount = values[0];
      _healSpecs = values[1];
      _screen.SetHealCountAndRoboSpecs(_healCount, _healSpecs);
    }

    if (stats.TryGetValue(StringResolver.ResolveString(85276377), out values))
    {
      _bestScore = values[0];
      _bestScoreSpecs = values[1];
      _screen.SetBestScoreAndRoboSpecs(_bestScore, _bestScoreSpecs);
    }

    _dataLoaded = true;
  }

  /// <summary>
  /// Only clears the flag. Fields and view keep any values from an earlier successful load.
  /// </summary>
  private void OnStatsFailed(Svelto.ServiceLayer.ServiceBehaviour behaviour)
  {
    _dataLoaded = false;
  }

  ScreenResult IGuiScreen.Open() { return Enter(); }
  bool IGuiScreen.Close() { return Exit(); }
  bool IGuiScreen.IsOpen() { return IsActive(); }
}
