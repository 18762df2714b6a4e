/*
 * Listens for destroyed players. When the destroyed slot passes IsPlayerSlot, it logs a warning
 * and runs a freshly built SendMachineDestroyedCommand.
 */
using System;
using Svelto.IoC;

internal sealed class ResourceWarningHandler : ComponentBase2
{
    private ButtonService statusMonitor;
    private TargetAssignments thresholds;
    private ICommandFactory factory;

    [Inject]
    public ButtonService StatusMonitor
    {
        private get
        {
            return statusMonitor;
        }
        set
        {
            statusMonitor = value;
        }
    }

    [Inject]
    public TargetAssignments Thresholds
    {
        private get
        {
            return thresholds;
        }
        set
        {
            thresholds = value;
        }
    }

    [Inject]
    public ICommandFactory Factory
    {
        private get
        {
            return factory;
        }
        set
        {
            factory = value;
        }
    }

    /// <summary>
    /// Needs all injected properties set first. Each call registers another listener, so calling it
    /// twice sends the command twice per destruction.
    /// </summary>
    public void OnDependenciesInjected()
    {
        StatusMonitor.AddPlayerDestroyedListener(delegate(int slot)
        {
            if (Thresholds.IsPlayerSlot(slot))
            {
                Utility.Console.LogWarning(StringResolver.ResolveString(85246697));
                SendMachineDestroyed();
            }
        });
    }

    private void SendMachineDestroyed()
    {
        // A new command is built from the factory on each destruction rather than reused.
        SendMachineDestroyedCommand command = Factory.Build<SendMachineDestroyedCommand>();
        command.Execute();
    }
}
