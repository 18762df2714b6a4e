/*
 * The framework's injecting command factory is the project's command builder: the contexts bind
 * CommandFactory2 to it.
 */
namespace Svelto.IoC.Extensions
{
    public sealed partial class CommandFactory : CommandFactory2
    {
    }
}
