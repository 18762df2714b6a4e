/*
 * The world marker prefabs of the map pings, set on the HUD, one for each ping type in the
 * order of PingType.
 */
using Svelto.ES.Legacy;
using UnityEngine;

public sealed class MapPingPrefabs : MonoBehaviour, IPingPrefabsComponent, IComponent
{
    public GameObject[] pingPrefabs = new GameObject[0];

    public GameObject GetPingPrefabOfType(Simulation.PingType pingType)
    {
        return pingPrefabs[(int)pingType];
    }
}
