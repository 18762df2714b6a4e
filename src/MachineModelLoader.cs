/*
 * Tells the lobby when the machine models of the battle are ready to be shown: once the
 * framework has started. A callback added afterwards runs at once.
 */
using System;
using Svelto.Context;

internal sealed class MachineModelLoader : IWaitForFrameworkInitialization
{
    bool _initialized;
    Action _onInitialized = delegate { };

    public void AddInitializedCallback(Action callback)
    {
        if (_initialized)
        {
            callback();
        }
        else
        {
            _onInitialized += callback;
        }
    }

    public void OnFrameworkInitialized()
    {
        _initialized = true;
        _onInitialized();
        _onInitialized = delegate { };
    }
}
