/*
 * The explosion shown where a machine teleports away or is destroyed; the scene's
 * MachineTeleportData hands it over.
 */
using UnityEngine;

internal sealed class MachineTeleportView
{
    GameObject _explosionPrefab;

    public GameObject lgm
    {
        set { _explosionPrefab = value; }
    }

    public GameObject explosionPrefab
    {
        get { return _explosionPrefab; }
    }
}
