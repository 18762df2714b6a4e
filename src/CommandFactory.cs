/*
 * The framework's injecting command factory is the project's command builder: the contexts bind
 * ICommandFactory to it.
 */
namespace Svelto.IoC.Extensions
{
    public sealed partial class CommandFactory : ICommandFactory
    {
    }
}
