using UnityEngine;
using System.Collections.Generic;

internal static class TargetRadiiTable
{
	internal struct TargetRadii
	{
		public float Radius;
		public float HalfRadius;
		public float InverseRadius;

		public TargetRadii(float radius)
		{
			Radius = radius;
			HalfRadius = Radius * 0.5f;
			InverseRadius = 1.0f / Radius;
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
