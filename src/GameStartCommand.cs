/*
 * Fills the time database on the injected controller, then hands the splash-screen loading task to
 * the shared TaskRunner.
 */
using Svelto.Command;
using Svelto.IoC;
using Svelto.Tasks;

internal sealed class GameStartCommand : ICommand
{
    [Inject]
    public BattleExitController GameStateHolder { private get; set; }
    [Inject]
    public AppFlags TaskProvider { private get; set; }

    public void Execute()
    {
        GameStateHolder.PopulateTimeDatabase();
        TaskRunner.Instance.Run(TaskProvider.LoadSplashScreen(true), true);
    }
}
