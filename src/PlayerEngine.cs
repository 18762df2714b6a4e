/*
 * The local player's engine in a battle. It keeps the HUD views of the alignment rectifier's
 * cooldown; when the player's session starts over they are reset.
 */
using System;
using System.Collections.Generic;
using Simulation;
using Svelto.ES.Legacy;
using Svelto.Ticker;

internal sealed class PlayerEngine : IEngine, ITickable, IComponent
{
    readonly List<AlignmentRectifierCooldownView> _cooldownViews = new List<AlignmentRectifierCooldownView>();

    public void Add(AlignmentRectifierCooldownView view)
    {
        _cooldownViews.Add(view);
    }

    public void Remove(AlignmentRectifierCooldownView view)
    {
        _cooldownViews.Remove(view);
    }

    /// <summary>
    /// The session starts over: the cooldown views are reset.
    /// </summary>
    public void ResetCooldownViews()
    {
        foreach (AlignmentRectifierCooldownView view in _cooldownViews)
        {
            view.Hide();
        }
    }

    public void Tick(float deltaSec)
    {
    }

    public Type[] AcceptedComponents()
    {
        return new Type[0];
    }

    public void Add(IComponent component)
    {
    }

    public void Remove(IComponent component)
    {
    }
}
