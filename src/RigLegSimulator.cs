/*
 * Advances a rig's legs each frame. The constructor wraps the first child Rigidbody's object in an
 * MachineLegGroup. Step advances that object by deltaTime, and LateStep runs UpdateFootState plus velocity and foot
 * updates for each leg with parentRigidbody set and IsDetached() false. Both return early when no legs are
 * attached.
 */
using UnityEngine;

internal sealed class RigLegSimulator:CubeLegController
{
	public RigLegSimulator(GameObject root)
	{
		var body = root.GetComponentInChildren<Rigidbody>();
		cubeRegistry = new MachineLegGroup(((Component)body).gameObject);
	}
	
	public override void Step(float deltaTime)
	{
		var historyBuffer = attachedLegs;
		if (historyBuffer.Count <= 0)
			return;

		cubeRegistry.ApplyLegForces(deltaTime);
	}

	public override void LateStep(float deltaTime)
	{
		var historyBuffer = attachedLegs;
		if (historyBuffer.Count <= 0)
			return;

		for (int i = 0; i < historyBuffer.Count; ++i)
		{
			var leg = historyBuffer[i];
			if (leg.parentRigidbody == null)
				continue;

			if (!leg.IsDetached())
			{
				leg.UpdateFootState();
				UpdateVelocity(leg, deltaTime);
				UpdateFootPlacement(leg, deltaTime);
			}
		}
	}
}
