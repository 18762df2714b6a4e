/*
 * Serializable inaccuracy settings in degrees and seconds. They set a base spread, the extra
 * spread from moving and from repeated fire, and the times over which each extra grows and
 * recovers. Both movement speed thresholds default to 3.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class WeaponAccuracy
{
   //in degrees
   public float BaseInAccuracyDegrees;

   public float MovementInAccuracyDegrees;
   public float GunRotationThresholdSlow;
   public float SlowRotationInAccuracyDecayTime;
   public float QuickRotationInAccuracyDecayTime;
   public float RepeatFireInAccuracyTotalDegrees;
   public float FireInstantAccuracyDecayDegrees;
   public float MovementMaxThresholdSpeed = 3.0f;
   public float MovementMinThresholdSpeed = 3.0f;
   
   public float MovementInAccuracyDecayTime = 1f;//decay up the the MovementInAccuracyDegrees
   public float MovementInAccuracyRecoveryTime = 0.5f;//recover back to BaseInAccuracyDegrees

   public float RepeatFireInAccuracyDecayTime = 1f;//decay up to RepeatFireInAccuracyTotalDegrees
   public float RepeatFireInAccuracyRecoveryTime = 0.5f;//recover back to BaseInAccuracyDegrees
}
