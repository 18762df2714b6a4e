using UnityEngine;

internal sealed class SetupCommand : Svelto.Command.ICommand
{
    private BattleExitController _bootstrapper;

    [Svelto.IoC.Inject]
    internal BattleExitController Bootstrapper
    {
        private get {
            return _bootstrapper;
        }
        set {
            _bootstrapper = value;
        }
    }

    public void Execute()
    {
        Bootstrapper.__n6b141b103055d9a5e1bc9696();
    }
}
