/*
 * The game server is about to spawn a protonium core: tells the core listeners.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class PreSpawnCoreCommand : ICommand, IInjectableCommand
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
        Cores.RaisePreSpawn();
    }
}
