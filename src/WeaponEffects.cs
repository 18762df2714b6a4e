/*
 * Serializable per-weapon effect settings: muzzle flash prefabs and spawn points, camera shake, a
 * delay before the second effect, and audio event names. The audio defaults come from
 * MVSESFX.Weapon constants. Player cube hits share the cube sound and self hits share the miss
 * sound unless they are overridden.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class WeaponEffects
{
   public GameObject MuzzleFlashPrefab;
   public GameObject MuzzleFlashPrefab_E;
   public Transform MuzzleFlashLocation;
   public Transform SecondMuzzleFlashLocation;

   public float CameraShakeDuration;
   public float CameraShakeMag;
   public float SecondEffectDelay;

   public string AudioFire                       = MVSESFX.Weapon.PulseCannonFire;
   public string AudioImpactCube                 = MVSESFX.Weapon.ProjectileImpactCube;
   public string AudioImpactPlayerCube           = MVSESFX.Weapon.ProjectileImpactCube;
   public string AudioImpactElectroplate         = MVSESFX.Weapon.ProjectileImpactElectroplate;
   public string AudioImpactFeedbackElectroplate = MVSESFX.Weapon.ProjectileFeedbackElectroplate;
   public string AudioImpactMiss                 = MVSESFX.Weapon.ProjectileImpactMiss;
   public string AudioImpactSelf                 = MVSESFX.Weapon.ProjectileImpactMiss;
   public string AudioImpactFusionShield         = MVSESFX.Weapon.ProjectileImpactFusionShield;
   public string AudioProjectileTrail            = MVSESFX.Weapon.ProjectileTrail;
}
