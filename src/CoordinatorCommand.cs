using Svelto.Command;
using Svelto.IoC;

internal sealed class CoordinatorCommand : ICommand
{
    private GameStateHolder2 coordinator;
    
    public CoordinatorCommand()
    {
    }
    
    [Inject]
    internal GameStateHolder2 Coordinator
    {
        private get
        {
            return coordinator;
        }

        set
        {
            coordinator = value;
        }
    }

    public void Execute()
    {
        Coordinator.Run();
    }
}
