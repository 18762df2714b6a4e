/*
 * Stand-in for the framework's ContextContainer (Svelto.IoC.Extensions.Context): the IoC
 * container of a context. Every object it builds that waits for the framework's start or
 * teardown is registered with the context's notifier.
 */
using Svelto.Context;

namespace Svelto.IoC.Extensions.Context
{
    public class ContextContainer : Container
    {
        readonly IContextNotifer _contextNotifier;

        public ContextContainer(IContextNotifer contextNotifier)
        {
            _contextNotifier = contextNotifier;
        }

        protected override void OnInstanceBuilt(object instance)
        {
            IWaitForFrameworkInitialization waitsForInitialization = instance as IWaitForFrameworkInitialization;
            if (waitsForInitialization != null)
            {
                _contextNotifier.AddFrameworkInitializationListener(waitsForInitialization);
            }

            IWaitForFrameworkDestruction waitsForDestruction = instance as IWaitForFrameworkDestruction;
            if (waitsForDestruction != null)
            {
                _contextNotifier.AddFrameworkDestructionListener(waitsForDestruction);
            }
        }
    }
}
