/*
 * The prefab of the world marker placed by a map ping of each type.
 */
using Svelto.ES.Legacy;
using UnityEngine;

internal interface IPingPrefabsComponent : IComponent
{
    GameObject GetPingPrefabOfType(Simulation.PingType pingType);
}
