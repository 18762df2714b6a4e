/*
 * Converts between world space and the voxel grid using per-target-type values from
 * TargetRadiiTable. World to grid multiplies by vector3ToByteMultiplier and floors. Grid to world
 * multiplies by unitSizeInVector3Space and adds byte3MinusOne as an offset. The scale methods
 * apply the same factors with no offset or flooring, and the bounding helpers combine these for
 * cube sets and cell ranges.
 */
using UnityEngine;

	static class VoxelMath
	{
		public static void ToVoxelRange(Bounds bounds, TargetType targetType, out Int3 outMin, out Int3 outMax)
		{
			// The bounds are shrunk by byte3MinusOne on every side before conversion, so the range
			// can be narrower than flooring the raw bounds would give.
			float margin = TargetRadiiTable.RadiiByTarget[targetType].byte3MinusOne;
			outMin = ToVoxelCoordinate(bounds.min + Vector3.one * margin, targetType);
			outMax = ToVoxelCoordinate(bounds.max - Vector3.one * margin, targetType);
		}

		public static Int3 ToVoxelCoordinate(Vector3 position, TargetType targetType)
		{
			Vector3 scaledPosition = position * TargetRadiiTable.RadiiByTarget[targetType].vector3ToByteMultiplier;
			// FloorToInt rounds toward negative infinity. Example: multiplier 5 and position
			// (1.03, -0.1, 0.4) scale to (5.15, -0.5, 2.0), which gives cell (5, -1, 2).
			int x = Mathf.FloorToInt (scaledPosition.x);
			int y = Mathf.FloorToInt (scaledPosition.y);
			int z = Mathf.FloorToInt (scaledPosition.z);
			Int3 gridPosition = new Int3(x, y, z);
			return gridPosition;
		}

		public static Vector3 ToWorldPosition(Byte3 position, TargetType targetType)
		{
			float oneByteToVector3 = TargetRadiiTable.RadiiByTarget[targetType].unitSizeInVector3Space;
			float dimensionOffset = TargetRadiiTable.RadiiByTarget[targetType].byte3MinusOne;
			return new Vector3(position.x * oneByteToVector3 + dimensionOffset, position.y * oneByteToVector3 + dimensionOffset, position.z * oneByteToVector3 + dimensionOffset);
		}

		public static Vector3 ToWorldPosition(Int3 position, TargetType targetType)
		{
			float oneByteToVector3 = TargetRadiiTable.RadiiByTarget[targetType].unitSizeInVector3Space;
			float dimensionOffset = TargetRadiiTable.RadiiByTarget[targetType].byte3MinusOne;
			return new Vector3(position.x * oneByteToVector3 + dimensionOffset, position.y * oneByteToVector3 + dimensionOffset, position.z * oneByteToVector3 + dimensionOffset);
		}

		public static Vector3 GetCenter(Byte3[] inputRange, TargetType targetType)
		{
			Vector3 minVector = ToWorldPosition(inputRange [0], targetType);
			// inputRange needs at least two entries, the lowest cell first and the highest second.
			// One is added to the highest cell so the center falls between the outer faces.
			// Example: cells (0,0,0) and (1,1,1) with unit 0.2 and offset 0 give faces at 0 and
			// 0.4 and a center of (0.2, 0.2, 0.2).
			Vector3 maxVector = ToWorldPosition(inputRange [1] + new Byte3(1, 1, 1), targetType);
			Vector3 center = (maxVector + minVector) * 0.5f;
			return center;
		}

		public static float ToWorldScale(float gridLength, TargetType targetType)
		{
			float unitLength = TargetRadiiTable.RadiiByTarget[targetType].unitSizeInVector3Space;
			return gridLength * unitLength;
		}

		public static Vector3 ToVoxelScale(Vector3 unityDistance, TargetType targetType)
		{
			return unityDistance * TargetRadiiTable.RadiiByTarget[targetType].vector3ToByteMultiplier;
		}

		public static float ToVoxelScale(float unityDistnaces, TargetType targetType)
		{
			return unityDistnaces * TargetRadiiTable.RadiiByTarget[targetType].vector3ToByteMultiplier;
		}

		public static Vector3 ToWorldScale(Int3 gridDistance, TargetType targetType)
		{
			float unitLength = TargetRadiiTable.RadiiByTarget[targetType].unitSizeInVector3Space;
			Vector3 lengthVector = new Vector3(gridDistance.x * unitLength, gridDistance.y * unitLength, gridDistance.z * unitLength);
			return lengthVector;
		}

		public static Vector3 ToWorldScale(Byte3 gridDistance, TargetType targetType)
		{
			float unitLength = TargetRadiiTable.RadiiByTarget[targetType].unitSizeInVector3Space;
			Vector3 lengthVector = new Vector3(gridDistance.x * unitLength, gridDistance.y * unitLength, gridDistance.z * unitLength);
			return lengthVector;
		}

		public static Vector3 ToWorldScale(Vector3 gridDistance, TargetType targetType)
		{
			float unitLength = TargetRadiiTable.RadiiByTarget[targetType].unitSizeInVector3Space;
			return gridDistance * unitLength;
		}

		public static Vector3 GetWorldPosition(Byte3 coordinate, Rigidbody rigidbody, TargetType targetType)
		{
			Transform tr = rigidbody.transform;
			return GetWorldPosition (tr, coordinate, targetType);
		}

		public static Vector3 GetWorldPosition(Transform transform, Byte3 coordinate, TargetType targetType)
		{
			// Only the scaled coordinate is rotated; the half-unit offset is added along world
			// axes. Example: unit 0.2, coordinate (1,0,0), identity rotation and origin position
			// give (0.3, 0.1, 0.1).
			return transform.rotation * ToWorldScale(coordinate, targetType) + ToWorldScale(Vector3.one * 0.5f, targetType) + transform.position;
		}

		public static Vector3[] GetBoundingBox(System.Collections.Generic.IEnumerable<CubeData> gridPositions, TargetType targetType)
		{
			// maxByte starts at 255 and drops to the smallest coordinate on each axis, while
			// minByte starts at 0 and rises to the largest. Example: positions (2,5,1) and (4,3,1)
			// give maxByte (2,3,1) and minByte (4,5,1), returned in that order and scaled without
			// offset.
			Byte3 maxByte = new Byte3 (byte.MaxValue, byte.MaxValue, byte.MaxValue);
			Byte3 minByte = new Byte3 (0, 0, 0);
			foreach (CubeData i in gridPositions) {
				for (int j = 0; j < 3; j++)
				{
					if (i.position[j] < maxByte[j])
					{
						maxByte[j] = i.position [j];
					}

					if (i.position[j] > minByte[j])
					{
						minByte[j] = i.position [j];
					}
				}
			}

			// An empty input returns 255 units on each axis as the first vector and zero as the
			// second.
			return new Vector3[] { ToWorldScale(maxByte, targetType), ToWorldScale(minByte, targetType) };
		}

        public static Vector3[] GetBoundingBox(System.Collections.Generic.IEnumerable<CubeInfo> gridPositions, TargetType targetType)
        {
            // Same scan as the CubeData overload, reading CubeInfo positions.
            Byte3 maxByte = new Byte3(byte.MaxValue, byte.MaxValue, byte.MaxValue);
            Byte3 minByte = new Byte3(0, 0, 0);
            foreach (CubeInfo i in gridPositions)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (i.position[j] < maxByte[j])
                    {
                        maxByte[j] = i.position[j];
                    }

                    if (i.position[j] > minByte[j])
                    {
                        minByte[j] = i.position[j];
                    }
                }
            }

            return new Vector3[] { ToWorldScale(maxByte, targetType), ToWorldScale(minByte, targetType) };
        }
    }
