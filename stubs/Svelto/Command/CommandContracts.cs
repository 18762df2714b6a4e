/*
 * Stand-in for the framework's Svelto.Command contracts: a command runs with Execute; an
 * injectable command is handed its data first with Inject, which returns the command.
 */
namespace Svelto.Command
{
    public interface ICommand
    {
        void Execute();
    }

    public interface IInjectableCommand
    {
        ICommand Inject(object dependency);
    }

    public interface IMultiInjectableCommand
    {
        ICommand Inject(params object[] dependencies);
    }
}
