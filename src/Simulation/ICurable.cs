/*
 * Healing target contract that exposes its transform and its player id.
 */
using UnityEngine;

namespace Simulation
{
    public interface ICurable
    {
        Transform GetTransform();
        int GetPlayerId();
    }
}
