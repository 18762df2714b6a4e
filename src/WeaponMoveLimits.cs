/*
 * Serializable aim angle limits, defaulting to -90 to 90 horizontally and -50 to 50 vertically.
 */
using System;

[Serializable]
public sealed class WeaponMoveLimits
{
   public float MinHorizAngle = -90f;
   public float MaxHorizAngle = 90f;
   public float MinVerticalAngle = -50f;
   public float MaxVerticalAngle = 50f;
}
