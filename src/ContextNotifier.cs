/// <summary>
/// Keeps two one-shot listener lists, one for framework initialization and one for destruction, and
/// holds each listener only through a weak reference. Listeners join through the Add methods. The
/// matching Notify method calls every listener that is still alive, newest first, and then nulls
/// its list. After that, registering on that list throws and that Notify method cannot run again,
/// so each Notify belongs once, after all registrations.
/// </summary>
internal sealed class ContextNotifier : Svelto.Context.IContextNotifer
{
    /// <summary>
    /// Set to null by NotifyFrameworkInitialized; null marks that initialization has already been
    /// announced.
    /// </summary>
    System.Collections.Generic.List<WeakReference<Svelto.Context.IWaitForFrameworkInitialization>> _weakWaitForFrameworkInitialization;
    /// <summary>
    /// Same one-shot scheme for destruction, nulled by NotifyFrameworkDeinitialized.
    /// </summary>
    System.Collections.Generic.List<WeakReference<Svelto.Context.IWaitForFrameworkDestruction>> _weakFrameworkDestruction;

    public ContextNotifier()
    {
        _weakWaitForFrameworkInitialization = new System.Collections.Generic.List<WeakReference<Svelto.Context.IWaitForFrameworkInitialization>>();
        _weakFrameworkDestruction = new System.Collections.Generic.List<WeakReference<Svelto.Context.IWaitForFrameworkDestruction>>();
    }

    public void NotifyFrameworkInitialized()
    {
        // Walks from the last entry to the first, so listeners are called in reverse order of
        // registration.
        for (int i = _weakWaitForFrameworkInitialization.Count - 1; i >= 0; i--)
        {
            WeakReference<Svelto.Context.IWaitForFrameworkInitialization> reference = _weakWaitForFrameworkInitialization[i];

            // Entries whose target is no longer alive are skipped, not removed.
            if (reference.IsAlive == true)
            {
                reference.Target.OnFrameworkInitialized();
            }
        }

        _weakWaitForFrameworkInitialization = null;
    }

    public void NotifyFrameworkDeinitialized()
    {
        for (int i = _weakFrameworkDestruction.Count - 1; i >= 0; i--)
        {
            WeakReference<Svelto.Context.IWaitForFrameworkDestruction> reference = _weakFrameworkDestruction[i];

            if (reference.IsAlive == true)
            {
                reference.Target.OnFrameworkDestroyed();
            }
        }

        _weakFrameworkDestruction = null;
    }

    public void AddFrameworkInitializationListener(Svelto.Context.IWaitForFrameworkInitialization listener)
    {
        if (_weakWaitForFrameworkInitialization != null)
        {
            _weakWaitForFrameworkInitialization.Add(new WeakReference<Svelto.Context.IWaitForFrameworkInitialization>(listener));
        }
        else
        {
            // Registering after the notification has run fails, with resolved text followed by the
            // listener's runtime type name.
            throw new System.Exception(StringResolver.ResolveString(85238163) + listener.GetType().ToString());
        }
    }

    public void AddFrameworkDestructionListener(Svelto.Context.IWaitForFrameworkDestruction listener)
    {
        if (_weakFrameworkDestruction != null)
        {
            _weakFrameworkDestruction.Add(new WeakReference<Svelto.Context.IWaitForFrameworkDestruction>(listener));
        }
        else
        {
            throw new System.Exception(StringResolver.ResolveString(85237874) + listener.GetType().ToString());
        }
    }
}
