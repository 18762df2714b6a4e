using System.Collections.Generic;
using Simulation;
using UnityEngine;

internal abstract class CubeLegController
{
	protected MachineLegGroup cubeRegistry;
	protected bool legsDisabled;
	protected List<CubeLeg> attachedLegs = new List<CubeLeg>();
	protected float legDistance = float.MaxValue;
	protected int groundLayerMask = Layers.CollisionMask03;

	public abstract void Step(float deltaTime);

	public abstract void LateStep(float deltaTime);

	public virtual void Attach(CubeLeg leg)
	{
		leg.akll().wyd = false;
		attachedLegs.Add(leg);
		cubeRegistry.uny(leg);
	}

	public virtual void Detach(CubeLeg leg)
	{
		attachedLegs.Remove(leg);
		cubeRegistry.unz(leg);
	}

	protected void UpdateVelocity(CubeLeg leg, float deltaTime)
	{
		leg.akll().wyh = (leg.akkt() - leg.akll().wyj) / deltaTime;
		leg.akll().wyi = leg.akll().wyh.magnitude;
		leg.akll().wyj = leg.akkt();
		Debug.DrawRay(leg.akkv(), leg.akll().wyh, Color.yellow);
	}

	protected void UpdateFootPlacement(CubeLeg leg, float deltaTime)
	{
		if (!legsDisabled)
		{
			float speedFactor = Mathf.Clamp01(leg.akll().wyi / leg.aklp().hzf());
			Vector3 origin = leg.akkt() + leg.aklh() * leg.footOffsetToLegBase;
			Vector3 direction = leg.aklb();
			if (!leg.akll().wyl)
			{
				direction += leg.akll().wyh.normalized * leg.validLegRadius * speedFactor;
			}

			RaycastHit hit;
			if (TryPlaceFoot(leg, origin, direction, leg.maxLegLength, out hit, deltaTime))
			{
				leg.akll().wyy(true);
				legDistance = Vector3.Distance(origin, hit.point);
				return;
			}

			origin = leg.akkt() + leg.aklh() * leg.footOffsetToLegBase * 0.25f;
			float upSpeed = Vector3.Dot(leg.aklh(), leg.akll().wyh);
			Vector3 planarVelocity = leg.akll().wyh - leg.aklh() * upSpeed;
			Quaternion tilt = Quaternion.AngleAxis(45f * speedFactor, Vector3.Cross(planarVelocity.normalized, leg.aklb()));
			Vector3 tiltedDirection = tilt * leg.aklb();
			if (TryPlaceFoot(leg, origin, tiltedDirection, leg.maxLegLength, out hit, deltaTime))
			{
				leg.akll().wyy(true);
				legDistance = Vector3.Distance(leg.akkt(), hit.point);
				return;
			}
		}

		leg.akll().wyy(false);
		legDistance = float.MaxValue;
	}

	private bool TryPlaceFoot(CubeLeg leg, Vector3 origin, Vector3 direction, float length, out RaycastHit hit, float deltaTime)
	{
		Debug.DrawRay(origin, direction * length, Color.green);
		if (Physics.Raycast(origin, direction, out hit, length, groundLayerMask) && IsWalkableSurface(hit, direction))
		{
			if ((leg.akln().wxn && !leg.akln().wxo) || !IsFootWithinRadius(leg, hit.point, leg.validLegRadius, deltaTime))
			{
				leg.akll().wyf = hit.point + leg.akll().wyh * deltaTime;
				if (leg.akll().wyl)
				{
					leg.akll().wym = leg.akll().wyf;
				}
			}
			return true;
		}
		return false;
	}

	private bool IsFootWithinRadius(CubeLeg leg, Vector3 point, float radius, float deltaTime)
	{
		Vector3 offset = leg.akkt() + leg.aklh() * leg.footOffsetToLegBase + leg.aklb() * leg.akll().wyg
			- leg.akll().wyf + leg.akll().wyh * deltaTime;
		return offset.sqrMagnitude <= radius * radius;
	}

	private bool IsWalkableSurface(RaycastHit hit, Vector3 direction)
	{
		float dot = Vector3.Dot(hit.normal, direction);
		return dot < 0.087156f;
	}
}
