/*
 * Extension methods that answer face questions about a PersistentCubeData: which faces are
 * selectable, occluding or allow placement, and whether a connection point sits at a given offset
 * facing a given direction. The world-space check maps a direction to one of six faces by dotting
 * it with the rotated up, forward and right axes in that order. So when a direction is close to
 * more than one axis, up/down wins over front/back, which wins over right/left.
 */
using UnityEngine;

internal static class CubeFaceExtensions
{
	/// <summary>
	/// A normal component must reach +0.95 or -0.95 for IsPlacementFace to count it as a face.
	/// </summary>
	private static float faceThreshold = 0.95f;

	public static bool IsSelectableFace(this PersistentCubeData data, CubeFace face)
	{
		switch (face)
		{
		case CubeFace.Back:
			return data.selectableFaces.back;
		case CubeFace.Front:
			return data.selectableFaces.front;
		case CubeFace.Up:
			return data.selectableFaces.up;
		case CubeFace.Down:
			return data.selectableFaces.down;
		case CubeFace.Left:
			return data.selectableFaces.left;
		// Any value not matched above, Right included, reads the right flag, while IsOccludingFace
		// returns false for unmatched values.
		default:
			return data.selectableFaces.right;
		}
	}

	public static bool IsOccludingFace(this PersistentCubeData data, CubeFace face)
	{
		switch (face)
		{
		case CubeFace.Back:
			return data.occludingFaces.back;
		case CubeFace.Front:
			return data.occludingFaces.front;
		case CubeFace.Up:
			return data.occludingFaces.up;
		case CubeFace.Down:
			return data.occludingFaces.down;
		case CubeFace.Left:
			return data.occludingFaces.left;
		case CubeFace.Right:
			return data.occludingFaces.right;
		default:
			return false;
		}
	}

	public static bool IsOccludingFaceTowards(this PersistentCubeData data, Quaternion rotation, Vector3 direction)
	{
		// For unit vectors, a dot above 0.95 means the direction is within about 18 degrees of the
		// rotated axis; a direction halfway between up and forward has a dot of about 0.71 with
		// each axis, matches no face and returns false.
		float dot = Vector3.Dot(rotation * Vector3.up, direction);
		if (dot > 0.95f)
		{
			return IsOccludingFace(data, CubeFace.Up);
		}
		if (dot < -0.95f)
		{
			return IsOccludingFace(data, CubeFace.Down);
		}
		dot = Vector3.Dot(rotation * Vector3.forward, direction);
		if (dot > 0.95f)
		{
			return IsOccludingFace(data, CubeFace.Front);
		}
		if (dot < -0.95f)
		{
			return IsOccludingFace(data, CubeFace.Back);
		}
		dot = Vector3.Dot(rotation * Vector3.right, direction);
		if (dot > 0.95f)
		{
			return IsOccludingFace(data, CubeFace.Right);
		}
		if (dot < -0.95f)
		{
			return IsOccludingFace(data, CubeFace.Left);
		}
		return false;
	}

	public static bool HasConnectionPoint(this PersistentCubeData data, Quaternion rotation, Vector3 direction, Vector3 offset)
	{
		ConnectionPoint connectionPoint;
		return HasConnectionPoint(data, rotation, direction, offset, out connectionPoint);
	}

	public static bool HasConnectionPoint(this PersistentCubeData data, Quaternion rotation, Vector3 direction, Vector3 offset, out ConnectionPoint connectionPoint)
	{
		for (int i = 0; i < data.connectionPoints.Count; i++)
		{
			connectionPoint = data.connectionPoints[i];
			// Offsets are compared with Unity's Vector3 equality, which allows only tiny
			// differences; the rotated direction must then align within about 8 degrees (dot above
			// 0.99), and the first match in list order wins.
			if (connectionPoint.offset == offset)
			{
				float alignment = Vector3.Dot(rotation * connectionPoint.direction, direction);
				if (alignment > 0.99f)
				{
					return true;
				}
			}
		}
		// When nothing matches, the out parameter is set to null.
		connectionPoint = null;
		return false;
	}

	public static bool IsPlacementFace(this PersistentCubeData data, Vector3 normal)
	{
		// The normal is read in the cube's own axes with no rotation, x before y before z; for
		// example (0.96, 0.2, 0) selects the right flag.
		if (normal.x >= faceThreshold)
		{
			return data.placementFaces.right;
		}
		if (normal.x <= 0f - faceThreshold)
		{
			return data.placementFaces.left;
		}
		if (normal.y >= faceThreshold)
		{
			return data.placementFaces.up;
		}
		if (normal.y <= 0f - faceThreshold)
		{
			return data.placementFaces.down;
		}
		if (normal.z >= faceThreshold)
		{
			return data.placementFaces.front;
		}
		if (normal.z <= 0f - faceThreshold)
		{
			return data.placementFaces.back;
		}
		return false;
	}
}
