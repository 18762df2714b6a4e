/*
 * Quits the application after idle time, but only when a marker file at a resolved path exists.
 * Time is counted only on ticks where no player ids are selected, and the file is checked once per
 * 60 seconds of counted time.
 */
using System.IO;
using Svelto.IoC;
using Svelto.Ticker;
using UnityEngine;

internal sealed class ShutdownTicker : ITickable
{
    private float elapsedTime;
    private KeyedFlagRegistry playerRegistry;
    private float checkInterval = 60f;
    [Inject]
    internal KeyedFlagRegistry PlayerRegistry
    {
        private get
        {
            return this.playerRegistry;
        }
        set
        {
            this.playerRegistry = value;
        }
    }
    public void Tick(float deltaTime)
    {
        // A busy tick returns without resetting the counter. For example, 40 s idle, then a busy
        // spell, then 20 s more idle still reaches the 60 s check.
        if (!this.IsIdle())
        {
            return;
        }
        this.elapsedTime += deltaTime;
        if (this.elapsedTime >= this.checkInterval)
        {
            if (this.IsShutdownRequested())
            {
                this.Shutdown();
            }
            // The counter is reset after every check, whether or not the file was found.
            this.elapsedTime = 0f;
        }
    }
    private bool IsIdle()
    {
        return this.PlayerRegistry.GetSelectedIds().Count == 0;
    }
    private bool IsShutdownRequested()
    {
        return File.Exists(StringResolver.ResolveString(85266461));
    }
    private void Shutdown()
    {
        Utility.Console.Log(StringResolver.ResolveString(85266486));
        Application.Quit();
    }
}
