/*
 * The start of a Pit match: there is no team lobby to wait for, so the connection to the game
 * server is started as soon as the players' machines are built, with the countdown to the start
 * built first (as the lobby builds it), which the lobby timer counts down and closes.
 */
using System;
using Svelto.IoC;

internal sealed class ScreenBuildCommand : ICallbackSource, ComponentBase2
{
    Action _onReady;
    bool _machinesLoaded;

    [Inject]
    internal MachineStore Machines { private get; set; }

    [Inject]
    internal Svelto.Factories.IGameObjectFactory ObjectFactory { private get; set; }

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
        ObjectFactory.Build(StringResolver.ResolveString(85246103));
        ready();
    }
}
