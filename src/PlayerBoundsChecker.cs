/*
 * Tests whether a world-space point lies within a given distance of a player machine's bounding
 * box, measured in the machine's own frame. AddTarget stores the box built from the machine's
 * cubes. IsWithinRange first moves the point into local space using the transform provider's
 * position and rotation plus the center offset. It then shifts a copy of the box by the same
 * offset and sums the squared per-axis gaps. Distances are compared squared, so callers pass a
 * squared range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class PlayerBoundsChecker
{
	private Dictionary<int, PlayerBoundsTarget> targets = new Dictionary<int, PlayerBoundsTarget>();

	private IMachineCenterProvider positionProvider;

	private ITargetTransformProvider transformProvider;

	[Svelto.IoC.Inject]
	public IMachineCenterProvider PositionProvider
	{
		private get
		{
			return positionProvider;
		}
		set
		{
			positionProvider = value;
		}
	}

	[Svelto.IoC.Inject]
	public ITargetTransformProvider TransformProvider
	{
		private get
		{
			return transformProvider;
		}
		set
		{
			transformProvider = value;
		}
	}

	public void AddTarget(int playerId, IEnumerable<CubeInfo> cubes)
	{
		PlayerBoundsTarget target = new PlayerBoundsTarget();
		target.boundingBox = VoxelMath.GetBoundingBox(cubes, TargetType.Player);
		// Dictionary.Add throws if the player already has a target.
		targets.Add(playerId, target);
	}

	public bool IsWithinRange(int playerId, Vector3 position, float maxSqrDistance)
	{
		Vector3 localPosition = ToLocalPosition(playerId, position);
		Vector3[] bounds = GetLocalBounds(playerId);
		return IsWithinRange(playerId, localPosition, maxSqrDistance, bounds);
	}

	private Vector3 ToLocalPosition(int playerId, Vector3 position)
	{
		// The origin is the position plus the rotated center offset. Undoing the rotation then
		// leaves the point relative to that origin, in the machine's unrotated axes.
		Vector3 origin = TransformProvider.muv(TargetType.Player, playerId) + TransformProvider.mux(TargetType.Player, playerId) * PositionProvider.lzm(playerId);
		return Quaternion.Inverse(TransformProvider.mux(TargetType.Player, playerId)) * (position - origin);
	}

	private Vector3[] GetLocalBounds(int playerId)
	{
		Vector3[] array = new Vector3[2];
		// The two stored corners are copied, so subtracting the offset leaves the stored box
		// unchanged. An unknown player id throws here.
		Array.Copy(targets[playerId].boundingBox, array, 2);
		Vector3 offset = PositionProvider.lzm(playerId);
		for (int i = 0; i < array.Length; i++)
		{
			array[i] -= offset;
		}
		return array;
	}

	private bool IsWithinRange(int playerId, Vector3 localPosition, float maxSqrDistance, Vector3[] bounds)
	{
		float sqrDistance = 0f;
		// An axis adds nothing when the point lies within the box's span, so a point inside the
		// box has distance 0. Example: a local point (5, 0, 0) and a box whose x runs from -1 to
		// 2, with y and z spans containing 0, gives 3² = 9.
		if (localPosition.x < bounds[0].x)
		{
			sqrDistance += Square(localPosition.x - bounds[0].x);
		}
		else if (localPosition.x > bounds[1].x)
		{
			sqrDistance += Square(localPosition.x - bounds[1].x);
		}
		if (localPosition.y < bounds[0].y)
		{
			sqrDistance += Square(localPosition.y - bounds[0].y);
		}
		else if (localPosition.y > bounds[1].y)
		{
			sqrDistance += Square(localPosition.y - bounds[1].y);
		}
		if (localPosition.z < bounds[0].z)
		{
			sqrDistance += Square(localPosition.z - bounds[0].z);
		}
		else if (localPosition.z > bounds[1].z)
		{
			sqrDistance += Square(localPosition.z - bounds[1].z);
		}
		return sqrDistance <= maxSqrDistance;
	}

	private float Square(float value)
	{
		return value * value;
	}

	public void DeactivateTarget(int playerId)
	{
		SetInactive(playerId);
	}

	private void SetInactive(int playerId)
	{
		// Only clears the flag; the entry stays in the dictionary. An unknown id throws.
		targets[playerId].isActive = false;
	}
}
