/*
 * Exposes ITicker on top of a single scene TickBehaviour, reusing an existing one or creating a
 * GameObject to hold it. Add and Remove test each of four tick interfaces independently.
 */
using Svelto.Ticker;
using UnityEngine;

class TickerAdapter : ITicker
{
    TickBehaviour tickBehaviour;

    public TickerAdapter()
    {
        // FindObjectOfType returns a TickBehaviour already loaded in the scene, so several
        // adapters share one behaviour, and a new one is made only when none is found.
        tickBehaviour = Object.FindObjectOfType<TickBehaviour>();

        if (tickBehaviour == null)
        {
            GameObject tickerObject = new GameObject(StringResolver.ResolveString(85237623));
            tickBehaviour = tickerObject.AddComponent<TickBehaviour>();
        }
    }

    public void Add(ITickableBase tickable)
    {
        // These are separate ifs rather than else-ifs, so an object implementing several
        // interfaces is registered in each matching list.
        if (tickable is ITickable)
            tickBehaviour.AddTickable(tickable as ITickable);

        if (tickable is IPhysicallyTickable)
            tickBehaviour.AddPhysicallyTickable(tickable as IPhysicallyTickable);

        if (tickable is ILateTickable)
            tickBehaviour.AddLateTickable(tickable as ILateTickable);

        if (tickable is IIntervaledTickable)
            tickBehaviour.AddIntervaledTickable(tickable as IIntervaledTickable);
    }

    /// <summary>
    /// Mirrors Add with the same independent checks, so an object leaves every list it was added
    /// to.
    /// </summary>
    public void Remove(ITickableBase tickable)
    {
        if (tickable is ITickable)
            tickBehaviour.RemoveTickable(tickable as ITickable);

        if (tickable is IPhysicallyTickable)
            tickBehaviour.RemovePhysicallyTickable(tickable as IPhysicallyTickable);

        if (tickable is ILateTickable)
            tickBehaviour.RemoveLateTickable(tickable as ILateTickable);

        if (tickable is IIntervaledTickable)
            tickBehaviour.RemoveIntervaledTickable(tickable as IIntervaledTickable);
    }
}
