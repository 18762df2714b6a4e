/*
 * Joint block that, on Start, connects its HingeJoint to the nearest rigidbody above it, then
 * moves itself under the object GameObjectUtility returns as the rigidbody parent.
 */
using UnityEngine;

public sealed class CubeMicroJoint : MonoBehaviour
{
	private void Start()
	{
		// Search starts at the parent, so a rigidbody on this object is not picked.
		Rigidbody rigidbody = this.FindParentRigidbody(base.transform.parent);
		this.joint = base.GetComponent<HingeJoint>();
		this.GetInstance();
		this.joint.connectedBody = rigidbody;
		GameObject gameObject = GameObjectUtility.FindRigidbodyParent(base.transform.parent);
		if (gameObject != null)
		{
			// Reparenting comes after the lookups, which walked the old hierarchy.
			base.transform.parent = gameObject.transform;
		}
	}

	private Rigidbody FindParentRigidbody(Transform t)
	{
		while (t != null)
		{
			if (t.rigidbody != null)
			{
				return t.rigidbody;
			}
			t = t.parent;
		}
		return null;
	}

	private void GetInstance()
	{
		Transform transform = base.transform;
		while (transform != null && this.myInstance == null)
		{
			this.myInstance = transform.GetComponent<CubeInstance>();
			transform = transform.parent;
		}
	}

	private CubeInstance myInstance;

	private HingeJoint joint;
}
