/*
 * Static lookup of per-target-type radii. Each entry stores a unit size, half of it, and its
 * reciprocal for converting positions. Player uses 0.2, while team bases and fusion towers use
 * 0.1.
 */
using UnityEngine;
using System.Collections.Generic;

internal static class TargetRadiiTable
{
	internal struct TargetRadii
	{
		public float unitSizeInVector3Space;
		public float byte3MinusOne;
		public float vector3ToByteMultiplier;

		public TargetRadii(float radius)
		{
			unitSizeInVector3Space = radius;
			byte3MinusOne = unitSizeInVector3Space * 0.5f;
			// For 0.2 this gives a half value of 0.1 and a multiplier of 5; for 0.1 it gives 0.05
			// and 10.
			vector3ToByteMultiplier = 1.0f / unitSizeInVector3Space;
		}
	}

	public static Dictionary<TargetType, TargetRadii> RadiiByTarget =
		new Dictionary<TargetType, TargetRadii>
			{
				{TargetType.Player,	new TargetRadii(0.2f)},
				{TargetType.TeamBase, new TargetRadii(0.1f)},
				{TargetType.FusionTower, new TargetRadii(0.1f)},
			};
}
