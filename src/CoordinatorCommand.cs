/*
 * Runs the injected BattleExitController when executed; Coordinator must be injected before
 * Execute, because the getter returns the stored field unchecked.
 */
using Svelto.Command;
using Svelto.IoC;

internal sealed class CoordinatorCommand : ICommand
{
    private BattleExitController coordinator;
    
    public CoordinatorCommand()
    {
    }
    
    [Inject]
    internal BattleExitController Coordinator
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
