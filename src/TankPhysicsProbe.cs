/*
 * Produces a byte snapshot of one active rigidbody of a machine, together with the weapon aim
 * point and the current time. It returns null when disabled, when there is no weapon or no bodies,
 * or when no body is active.
 */
using System.Collections.Generic;
using UnityEngine;

internal sealed class TankPhysicsProbe
{
	public WeaponRaycast Weapon;
	private Rigidbody _body;
	private bool _disabled;
	public List<BodyPart> Bodies = new List<BodyPart>();

	public void DrawGizmos()
	{
		if (Bodies != null && Bodies.Count > 0)
		{
			Gizmos.DrawSphere(Bodies[0].rigidbody.rotation * Bodies[0].rigidbody.centerOfMass + Bodies[0].rigidbody.position, 0.2f);
		}
	}

	public void Disable()
	{
		_disabled = true;
	}

	public byte[] GetSnapshotBytes()
	{
		if (_disabled || Weapon == null || Bodies.Count == 0)
		{
			return null;
		}
		// The cached body is kept until it is destroyed or inactive; only then are the bodies
		// searched again for the first active one.
		if (_body == null || !_body.gameObject.activeInHierarchy)
		{
			FindActiveBody();
		}
		if (_body == null)
		{
			return null;
		}
		MachineBodySnapshot snapshot = new MachineBodySnapshot(_body, _body.centerOfMass, Weapon.aimPoint, Time.time);
		return snapshot.ToBytes();
	}

	private void FindActiveBody()
	{
		for (int i = 0; i < Bodies.Count; i++)
		{
			if (Bodies[i].rigidbody != null && Bodies[i].rigidbody.gameObject.activeInHierarchy)
			{
				_body = Bodies[i].rigidbody;
				return;
			}
		}
		_body = null;
	}
}
