/*
 * The start of a Pit match: there is no team lobby to wait for, so the connection to the game
 * server is started as soon as the players' machines are built.
 */
using System;
using Svelto.IoC;

internal sealed class ScreenBuildCommand : ICallbackSource, ComponentBase2
{
    Action _onReady;
    bool _machinesLoaded;

    [Inject]
    internal MachineStore Machines { private get; set; }

    public void OnDependenciesInjected()
    {
        Machines.AddCompletedListener(OnMachinesLoaded);
    }

    public void StartService(Action callback)
    {
        _onReady = callback;
        if (_machinesLoaded)
        {
            Run();
        }
    }

    void OnMachinesLoaded()
    {
        Machines.RemoveCompletedListener(OnMachinesLoaded);
        _machinesLoaded = true;
        if (_onReady != null)
        {
            Run();
        }
    }

    void Run()
    {
        Action ready = _onReady;
        _onReady = null;
        ready();
    }
}
