/// <summary>
/// Raises a core-picked-up event: the bus arrives through the Inject-attributed setter, Inject
/// keeps the IndexStateSerializer and returns this, and Execute sends its index to
/// RaiseCorePickedUp.
/// </summary>
internal sealed class PickupCoreCommand : Svelto.Command.ICommand, Svelto.Command.IInjectableCommand
{
  private IndexStateSerializer _state;
  private CoreEventBus _inventory;
  public PickupCoreCommand()
  {
  }

  [Svelto.IoC.Inject]
  public CoreEventBus Inventory
  {
    private get
    {
      return _inventory;
    }

    set
    {
      _inventory = value;
    }
  }

  public Svelto.Command.ICommand Inject(object dependency)
  {
    _state = dependency as IndexStateSerializer;
    return this;
  }

  public void Execute()
  {
    Inventory.RaiseCorePickedUp(_state.index);
  }
}
