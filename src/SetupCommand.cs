using UnityEngine;

internal sealed class SetupCommand : Svelto.Command.ICommand
{
    private GameStateHolder2 _bootstrapper;

    [Svelto.IoC.Inject]
    internal GameStateHolder2 Bootstrapper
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
