/*
 * Wraps a WheelCollider, passing steer angle and brake torque to it. SetSteerAngle also keeps the
 * angle in SteerAngle, but writing that field directly does not reach the collider.
 */
using UnityEngine;

internal sealed class WheelController
{
	public WheelController(WheelCollider wheelCollider)
	{
		this.wheelCollider = wheelCollider;
	}

	public void SetSteerAngle(float rotationAngle)
	{
		this.SteerAngle = rotationAngle;
		this.wheelCollider.steerAngle = this.SteerAngle;
	}

	public void SetBrakeTorque(float brakeTorque)
	{
		this.wheelCollider.brakeTorque = brakeTorque;
	}

	public float SteerAngle;

	private WheelCollider wheelCollider;
}
