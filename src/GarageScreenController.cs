/// <summary>
/// Presents the garage as a GUI screen. Entering and leaving are delegated to the injected
/// GarageController. The enter or exit handlers fire only when that controller reports success. The
/// IGuiScreen members Open, Close and IsOpen forward to Enter, Exit and IsActive, so both call
/// paths behave the same.
/// </summary>
internal sealed class GarageScreenController : IGuiScreen, Svelto.ES.Legacy.IComponent
{
  private System.Action _onEnter;
  private System.Action _onExit;
  private GarageController _garageService;
  public GarageScreenController()
  {
    // Both delegates start as no-op lambdas, so Invoke in Enter and Exit never meets a null
    // delegate even when no handler was added.
    _onEnter = new System.Action(() =>
    {
      return;
    });
    _onExit = new System.Action(() =>
    {
      return;
    });
  }

  /// <summary>
  /// Synchronized takes the instance lock, so concurrent adds and removes cannot lose a handler
  /// from the combined delegate.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
  public void AddEnterHandler(System.Action handler)
  {
    _onEnter += handler;
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
  public void RemoveEnterHandler(System.Action handler)
  {
    _onEnter -= handler;
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
  public void AddExitHandler(System.Action handler)
  {
    _onExit += handler;
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
  public void RemoveExitHandler(System.Action handler)
  {
    _onExit -= handler;
  }

  [Svelto.IoC.Inject]
  internal GarageController GarageService
  {
    private get
    {
      return _garageService;
    }

    set
    {
      _garageService = value;
    }
  }

  public GuiScreens GetScreen()
  {
    return GuiScreens.Garage;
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
    return false;
  }

  public ScreenResult Enter()
  {
    ScreenResult result = GarageService.EnterGarage();
    // Only the default ScreenResult counts as success. Any other result is returned without firing
    // the enter handlers.
    if (result == default(ScreenResult))
    {
      _onEnter.Invoke();
    }

    return result;
  }

  public bool Exit()
  {
    bool exited = GarageService.LeaveGarage();
    if (exited)
    {
      _onExit.Invoke();
    }

    return exited;
  }

  public bool IsActive()
  {
    // Returns false before injection has set the service, instead of calling into a null
    // controller.
    if (GarageService == null)
    {
      return false;
    }

    return GarageService.IsGarageViewActive();
  }

  ScreenResult IGuiScreen.Open() { return Enter(); }
  bool IGuiScreen.Close() { return Exit(); }
  bool IGuiScreen.IsOpen() { return IsActive(); }
}
