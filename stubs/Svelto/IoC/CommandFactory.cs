/*
 * Stand-in for the framework's injecting command factory (Svelto.IoC.Extensions): builds a
 * command, with the given constructor arguments if any, and fills its [Inject] properties from
 * the container that built the factory. The class is partial so that the project can declare,
 * next to its own command-builder interface, that this factory implements it; the stand-in names
 * no project type so that it compiles whichever project files do.
 */
using System;
using System.Reflection;
using Svelto.Command;

namespace Svelto.IoC.Extensions
{
    public sealed partial class CommandFactory
    {
        IContainer _container;

        [Inject]
        public IContainer container
        {
            private get { return _container; }
            set { _container = value; }
        }

        public TCommand Build<TCommand>() where TCommand : ICommand, new()
        {
            return _container.Inject(new TCommand());
        }

        public TCommand Build<TCommand>(params object[] args) where TCommand : ICommand
        {
            TCommand command;
            try
            {
                command = (TCommand)Activator.CreateInstance(typeof(TCommand),
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
            }
            catch (TargetInvocationException e)
            {
                throw new Exception("Svelto.Command: the constructor of " + typeof(TCommand).FullName + " failed", e.InnerException);
            }

            return _container.Inject(command);
        }
    }
}
