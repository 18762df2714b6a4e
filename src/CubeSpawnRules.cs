/*
 * The robot's CPU budget: listeners hear the capacity (with the multiplier its cubes apply) and
 * the CPU the placed cubes use, whenever either changes.
 */
using System;

internal interface CubeSpawnRules
{
    void RegisterPowerListener(Action<uint, float> listener);

    void RegisterTotalListener(Action<uint> listener);

    void UnregisterPowerListener(Action<uint, float> listener);

    void UnregisterTotalListener(Action<uint> listener);
}
