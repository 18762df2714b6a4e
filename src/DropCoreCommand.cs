/// <summary>
/// Raises a core-dropped event on the container-injected bus: Inject stores the ItemRequestData and
/// returns this for chaining, then Execute passes its Item to RaiseCoreDropped.
/// </summary>
internal sealed class DropCoreCommand : Svelto.Command.ICommand, Svelto.Command.IInjectableCommand
{
  private ItemRequestData _data;
  private CoreEventBus _inventory;
  public DropCoreCommand()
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
    _data = dependency as ItemRequestData;
    return this;
  }

  public void Execute()
  {
    Inventory.RaiseCoreDropped(_data.Item);
  }
}
