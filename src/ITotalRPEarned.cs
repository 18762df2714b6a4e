/*
 * Tracks total RP earned: set it outright or adjust it by a signed amount, and subscribe to load
 * and change.
 */
using System;

public interface ITotalRPEarned
{
    void UpdateTotalRPEarned(uint totalRP);

    void OnTotalRPEarnedLoaded(Action<uint> func);

    void OnTotalRPEarnedChanged(Action<uint> func);

    void ChangeTotalRPEarned(int amount);
}
