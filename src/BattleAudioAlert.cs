/*
 * The battle's audio alerts, started and stopped with the framework; none is raised yet.
 */
using Svelto.Context;

internal sealed class BattleAudioAlert : IWaitForFrameworkInitialization, IWaitForFrameworkDestruction
{
    public void OnFrameworkInitialized()
    {
    }

    public void OnFrameworkDestroyed()
    {
    }
}
