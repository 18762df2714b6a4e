/*
 * Marches a ray through a body's cube grid in local voxel space and reports the first filled,
 * undestroyed cell that isn't the ignored cube. RaycastQuery carries the inputs, set together
 * through Configure, and TryRaycastCube writes the hit cell into the result only when it returns
 * true.
 */
using UnityEngine;

internal sealed class CubeRaycaster
{
	public static bool TryRaycastCube(CubeRaycaster.RaycastQuery query, ref CubeRaycaster.RaycastResult result)
	{
		Quaternion rotation = query.GetBody().rotation;
		Quaternion inverseRotation = Quaternion.Inverse(rotation);
		// Origin and direction are moved into the body's local frame by the inverse rotation, so
		// the grid's orientation in the world doesn't matter.
		Vector3 localOrigin = inverseRotation * (query.GetOrigin() - query.GetBody().position);
		Vector3 voxelOrigin = VoxelMath.ToVoxelScale(localOrigin, query.GetTargetType());
		Vector3 localDirection = inverseRotation * query.GetDirection();
		// Only the range left beyond the origin-to-target distance is marched. For example, 10
		// voxels left gives 10 / 0.4 = 25, and the <= in the loop then samples 26 points; the cap
		// of 255 limits a march to 256 samples.
		float stepCount = VoxelMath.ToVoxelScale(query.GetRange() - Vector3.Distance(query.GetTargetPoint(), query.GetOrigin()), query.GetTargetType());
		stepCount /= 0.4f;
		stepCount = Mathf.Min(stepCount, 255f);
		Vector3 step = Vector3.one;
		// Scales the step so its largest component is 1: direction (0.6, 0.8, 0) gives (0.75, 1,
		// 0), then (0.3, 0.4, 0) after the 0.4 scale, so no axis moves more than 0.4 cell per
		// sample. A near-zero direction keeps Vector3.one.
		if (localDirection.sqrMagnitude > 1E-05f)
		{
			step = localDirection / Mathf.Max(new float[]
			{
				Mathf.Abs(localDirection.x),
				Mathf.Abs(localDirection.y),
				Mathf.Abs(localDirection.z)
			});
		}
		// The start point is one full step behind the origin, taken before the 0.4 scale, so cells
		// just behind the origin are tested too.
		Vector3 samplePoint = voxelOrigin - step;
		step *= 0.4f;
		Int3 cell = Int3.zero;

		for (int i = 0; i <= stepCount; samplePoint += step, i++)
		{
			cell = new Int3(Mathf.FloorToInt(samplePoint.x), Mathf.FloorToInt(samplePoint.y), Mathf.FloorToInt(samplePoint.z));
			Cube cube = query.GetGrid().GetCube(cell);
			if (cube != null && !cube.GetData().IsDestroyed())
			{
				Byte3? ignoredCube = query.GetIgnoredCube();
				// A hit on the ignored cube's grid position is skipped, and the march continues.
				if (ignoredCube == null || ignoredCube.Value != cube.GetData().GridPosition)
				{
					result.hitCell = (Byte3)cell;
					return true;
				}
			}
		}
		return false;
	}

	internal struct RaycastResult
	{
		public Byte3 hitCell;
	}

	internal sealed class RaycastQuery
	{
		public void SetOrigin(Vector3 value)
		{
			this.origin = value;
		}

		public Vector3 GetOrigin()
		{
			return this.origin;
		}

		private void SetTargetPoint(Vector3 value)
		{
			this.targetPoint = value;
		}

		public Vector3 GetTargetPoint()
		{
			return this.targetPoint;
		}

		private void SetDirection(Vector3 value)
		{
			this.direction = value;
		}

		public Vector3 GetDirection()
		{
			return this.direction;
		}

		private void SetRange(float value)
		{
			this.range = value;
		}

		public float GetRange()
		{
			return this.range;
		}

		private void SetGrid(ChunkStorage value)
		{
			this.grid = value;
		}

		public ChunkStorage GetGrid()
		{
			return this.grid;
		}

		private void SetBody(Rigidbody value)
		{
			this.body = value;
		}

		public Rigidbody GetBody()
		{
			return this.body;
		}

		private void SetTargetType(TargetType value)
		{
			this.targetType = value;
		}

		public TargetType GetTargetType()
		{
			return this.targetType;
		}

		private void SetIgnoredCube(Byte3? value)
		{
			this.ignoredCube = value;
		}

		public Byte3? GetIgnoredCube()
		{
			return this.ignoredCube;
		}

		/// <summary>
		/// Parameters map to differently named fields: ray becomes the origin, previousPosition the
		/// target point, normal the direction, and sourceDetailCoords the cube to ignore.
		/// </summary>
		public void Configure(Vector3 ray, Rigidbody playerRigidBody, Vector3 previousPosition, Vector3 normal, float maxRange, ChunkStorage cubeDictionary, TargetType targetType, Byte3? sourceDetailCoords)
		{
			this.SetOrigin(ray);
			this.SetTargetPoint(previousPosition);
			this.SetDirection(normal);
			this.SetRange(maxRange);
			this.SetGrid(cubeDictionary);
			this.SetBody(playerRigidBody);
			this.SetTargetType(targetType);
			this.SetIgnoredCube(sourceDetailCoords);
		}

		private Vector3 origin;

		private Vector3 targetPoint;

		private Vector3 direction;

		private float range;

		private ChunkStorage grid;

		private Rigidbody body;

		private TargetType targetType;

		private Byte3? ignoredCube;
	}
}
