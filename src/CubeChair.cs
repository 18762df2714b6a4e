/*
 * Component holding near, far and cosine-angle check thresholds; no logic.
 */
using Svelto.ES.Legacy;
using UnityEngine;

public sealed class CubeChair : MonoBehaviour, IComponent
{
	public float nearDistanceCheck;

	public float farDistanceCheck;

	public float cosineAngleCheck;

	public CubeChair()
	{
	}
}
