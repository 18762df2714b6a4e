/*
 * The protonium core expired before anyone took it: tells the core listeners it despawned.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class CoreExpiredCommand : ICommand, IInjectableCommand
{
    SerializableData _data;

    [Inject]
    internal CoreEventBus Cores { private get; set; }

    public ICommand Inject(object dependency)
    {
        _data = dependency as SerializableData;
        return this;
    }

    public void Execute()
    {
        Cores.RaiseProtoniumCoreDespawned();
    }
}
