/*
 * Serializable per-weapon stats: level, damage and the ratios in which it is passed on, projectile
 * force, speed and range, shoot-through, recoil, aim speed, and the cooldown between shots in
 * seconds (its cube type's, from the server's cube list).
 */
using System;
using UnityEngine;

[Serializable]
public sealed class WeaponInfo
{
   public int Level = 1;
   public int DamageInflicted = 1;
   public float ProtoniumDamageScale = 1f;
   public float ProjectileImpactForce = 5f;
   public float ProjectileSpeed = 10f;
   public float ProjectileRange = 25f;
   public float DamageRatioPassedToChasis;
   public float DamageRatioConducted;
   public bool ShootThrough;
   public float RecoilForce;
   public float AimSpeed = 360;
   public float Cooldown;
}
