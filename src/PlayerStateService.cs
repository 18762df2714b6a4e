/*
 * The state of the players' machines that the battle sets as it goes: which players are having
 * their machines healed.
 */
using System.Collections.Generic;

internal sealed class PlayerStateService
{
    readonly HashSet<int> _healing = new HashSet<int>();

    public void SetHealing(int playerId)
    {
        _healing.Add(playerId);
    }
}
