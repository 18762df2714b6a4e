/*
 * What a nano beam shows and plays, as set on its prefab: the beam itself, the impact effects on a
 * hit (attacking, healing, on the shooter's own machine, on dust), the muzzle flashes, and the
 * sound events of the two beams (the laser and the disruptor) and of their impacts; and how much
 * the beam damages or heals a second. The _E variants are shown for the local player's enemies.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class BeamEffects
{
    public GameObject BeamPrefab;
    public GameObject BeamPrefab_E;
    public GameObject SuccessfulImpactPrefab;
    public GameObject SuccessfulImpactPrefab_E;
    public GameObject SuccessfulHealPrefab;
    public GameObject SuccessfulHealPrefab_E;
    public GameObject HitSelf;
    public GameObject ImpactDust;
    public GameObject MuzzleFlashPrefab;
    public GameObject MuzzleFlashPrefab_E;
    public GameObject MuzzleFlashAttackPrefab;
    public GameObject MuzzleFlashAttackPrefab_E;
    public string LaserStart;
    public string LaserLoop;
    public string LaserEnd;
    public string DisruptorStart;
    public string DisruptorLoop;
    public string DisruptorEnd;
    public string AudioHitGround;
    public string AudioHitFusionShield;
}

[Serializable]
public sealed class BeamStats
{
    public int damagePerSecond;
    public int healPerSecond;
}
