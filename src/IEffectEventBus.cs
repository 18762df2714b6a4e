/*
 * The Pit's full heal effects: a player healed in full shows the effect.
 */
using System;

internal sealed class IEffectEventBus
{
    Action<int> _onFullHeal = delegate { };

    public void AddFullHealListener(Action<int> listener)
    {
        _onFullHeal += listener;
    }

    public void RemoveFullHealListener(Action<int> listener)
    {
        _onFullHeal -= listener;
    }

    public void RaiseFullHeal(int playerId)
    {
        _onFullHeal(playerId);
    }
}
