/*
 * Serializable set of prefabs that a weapon spawns for projectiles and impacts; each one has an _E
 * variant except the plain impact prefab.
 */
using System;
using UnityEngine;

[Serializable]
public struct WeaponHitEffects
{
    public GameObject projectilePrefab;

    public GameObject projectilePrefab_E;

    public GameObject successfulImpactPrefab;

    public GameObject successfulImpactPrefab_E;

    public GameObject impactPrefab;

    public GameObject protoniumHitPrefab;

    public GameObject protoniumHitPrefab_E;

    public GameObject fusionShieldHitPrefab;

    public GameObject fusionShieldHitPrefab_E;
}
