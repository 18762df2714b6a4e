/*
 * Shared foot logic for walking legs; subclasses supply the per-frame Step and LateStep. Attach
 * and Detach keep attachedLegs and the leg group registry in step with each other. UpdateVelocity
 * derives a foot's velocity and speed from how far the leg base moved since the last frame.
 * UpdateFootPlacement reads those values, raycasts for ground and retargets the foot when needed,
 * so it sees fresh data only if UpdateVelocity ran first. legDistance holds the distance from the
 * last successful ray, or float.MaxValue when no ground was found.
 */
using System.Collections.Generic;
using Simulation;
using UnityEngine;

internal abstract class CubeLegController
{
	protected MachineLegGroup cubeRegistry;
	protected bool legsDisabled;
	protected List<CubeLeg> attachedLegs = new List<CubeLeg>();
	/// <summary>
	/// float.MaxValue means no ground found; UpdateFootPlacement resets it to this on every miss.
	/// </summary>
	protected float legDistance = float.MaxValue;
	protected int groundLayerMask = Layers.CollisionMask03;

	public abstract void Step(float deltaTime);

	public abstract void LateStep(float deltaTime);

	public virtual void Attach(CubeLeg leg)
	{
		leg.GetFootState().detached = false;
		attachedLegs.Add(leg);
		cubeRegistry.AddLeg(leg);
	}

	public virtual void Detach(CubeLeg leg)
	{
		attachedLegs.Remove(leg);
		cubeRegistry.RemoveLeg(leg);
	}

	protected void UpdateVelocity(CubeLeg leg, float deltaTime)
	{
		// Displacement divided by frame time; for example, a base that moved 0.1 units in 0.02 s
		// gives a speed of 5. A deltaTime of zero makes this divide by zero.
		leg.GetFootState().velocity = (leg.GetLegBasePosition() - leg.GetFootState().lastPosition) / deltaTime;
		leg.GetFootState().speed = leg.GetFootState().velocity.magnitude;
		// The current base position becomes the reference for the next frame's velocity.
		leg.GetFootState().lastPosition = leg.GetLegBasePosition();
		Debug.DrawRay(leg.GetFootPosition(), leg.GetFootState().velocity, Color.yellow);
	}

	protected void UpdateFootPlacement(CubeLeg leg, float deltaTime)
	{
		if (!legsDisabled)
		{
			// Speed as a 0..1 fraction of maxWorkingSpeed; for example, speed 3 with
			// maxWorkingSpeed 6 gives 0.5, and anything faster is clamped to 1.
			float speedFactor = Mathf.Clamp01(leg.GetFootState().speed / leg.GetLegMovement().maxWorkingSpeed);
			Vector3 origin = leg.GetLegBasePosition() + leg.GetUp() * leg.footOffsetToLegBase;
			Vector3 direction = leg.GetDown();
			if (!leg.GetFootState().planted)
			{
				// A swinging (unplanted) foot leans its ray along the travel direction, more so at
				// higher speed, so it looks for ground ahead.
				direction += leg.GetFootState().velocity.normalized * leg.validLegRadius * speedFactor;
			}

			RaycastHit hit;
			if (TryPlaceFoot(leg, origin, direction, leg.maxLegLength, out hit, deltaTime))
			{
				leg.GetFootState().SetFoundGround(true);
				legDistance = Vector3.Distance(origin, hit.point);
				return;
			}

			// Fallback ray: it starts at a quarter of the usual offset and is tilted up to 45
			// degrees about the axis crossing planar velocity with down. For example, speedFactor
			// 0.5 gives 22.5 degrees.
			origin = leg.GetLegBasePosition() + leg.GetUp() * leg.footOffsetToLegBase * 0.25f;
			float upSpeed = Vector3.Dot(leg.GetUp(), leg.GetFootState().velocity);
			Vector3 planarVelocity = leg.GetFootState().velocity - leg.GetUp() * upSpeed;
			Quaternion tilt = Quaternion.AngleAxis(45f * speedFactor, Vector3.Cross(planarVelocity.normalized, leg.GetDown()));
			Vector3 tiltedDirection = tilt * leg.GetDown();
			if (TryPlaceFoot(leg, origin, tiltedDirection, leg.maxLegLength, out hit, deltaTime))
			{
				leg.GetFootState().SetFoundGround(true);
				// Unlike the first ray, this distance is measured from the leg base rather than
				// from the ray origin.
				legDistance = Vector3.Distance(leg.GetLegBasePosition(), hit.point);
				return;
			}
		}

		// Reached when legs are disabled or both rays missed.
		leg.GetFootState().SetFoundGround(false);
		legDistance = float.MaxValue;
	}

	private bool TryPlaceFoot(CubeLeg leg, Vector3 origin, Vector3 direction, float length, out RaycastHit hit, float deltaTime)
	{
		Debug.DrawRay(origin, direction * length, Color.green);
		// A hit counts only if it lies within length on groundLayerMask and passes
		// IsWalkableSurface.
		if (Physics.Raycast(origin, direction, out hit, length, groundLayerMask) && IsWalkableSurface(hit, direction))
		{
			// The target moves only while a jump is in the air or when the current target has
			// drifted outside validLegRadius; otherwise the existing target is kept.
			if ((leg.GetJumpState().started && !leg.GetJumpState().landed) || !IsFootWithinRadius(leg, hit.point, leg.validLegRadius, deltaTime))
			{
				// The target leads the hit point by one frame of velocity.
				leg.GetFootState().target = hit.point + leg.GetFootState().velocity * deltaTime;
				if (leg.GetFootState().planted)
				{
					leg.GetFootState().plantedPosition = leg.GetFootState().target;
				}
			}
			// Returns true for any walkable hit, even when the target was left unchanged.
			return true;
		}
		return false;
	}

	private bool IsFootWithinRadius(CubeLeg leg, Vector3 point, float radius, float deltaTime)
	{
		// Extended foot position (base, raised by the offset, then lowered by the extension) minus
		// the target, plus one frame of velocity.
		Vector3 offset = leg.GetLegBasePosition() + leg.GetUp() * leg.footOffsetToLegBase + leg.GetDown() * leg.GetFootState().extension
			- leg.GetFootState().target + leg.GetFootState().velocity * deltaTime;
		// Squared comparison avoids a square root; a radius of 0.5 tests against 0.25.
		return offset.sqrMagnitude <= radius * radius;
	}

	private bool IsWalkableSurface(RaycastHit hit, Vector3 direction)
	{
		float dot = Vector3.Dot(hit.normal, direction);
		// Accepts surfaces that face against the ray or are nearly edge-on. A flat floor hit by a
		// straight-down ray gives -1 and passes.
		return dot < 0.087156f;
	}
}
