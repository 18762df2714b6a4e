/*
 * The bonuses the local player earns in the battle (a kill, a healing assist, spotting or radar
 * detecting an enemy first, ...): each is counted by kind, and the earned ones are handed to the
 * listeners one a frame, in the order they came.
 */
using System;
using System.Collections.Generic;
using Svelto.Ticker;

internal sealed class BonusTicker : ITickable
{
    readonly Queue<SpawnSlot> _pending = new Queue<SpawnSlot>();
    readonly Dictionary<ModifierType, uint> _counts = new Dictionary<ModifierType, uint>();
    Action<SpawnSlot> _onBonus = delegate { };

    public void AddBonusListener(Action<SpawnSlot> listener)
    {
        _onBonus += listener;
    }

    public void RemoveBonusListener(Action<SpawnSlot> listener)
    {
        _onBonus -= listener;
    }

    public void Register(SpawnSlot bonus)
    {
        uint count;
        _counts.TryGetValue(bonus.target, out count);
        _counts[bonus.target] = count + bonus.tick;
        _pending.Enqueue(bonus);
    }

    /// <summary>
    /// How many bonuses of a kind the local player has earned.
    /// </summary>
    public uint GetCount(ModifierType kind)
    {
        uint count;
        return _counts.TryGetValue(kind, out count) ? count : 0u;
    }

    public void Tick(float deltaSec)
    {
        if (_pending.Count > 0)
        {
            _onBonus(_pending.Dequeue());
        }
    }
}
