/*
 * Drives the visible wheel, steering node and suspension arms of one wheel from how the wheel
 * actually moves. InitialiseFromWheelGraphics copies the rig transforms and computes the scaled
 * radius and suspension length. Start then attaches SuspensionLookAt and SuspensionStretch helpers
 * and derives the spin factor. Each FixedUpdate measures travel since the last step, infers
 * steering from the rig's yaw change, raycasts down to place the wheel, and turns the steering
 * node and wheel. Nothing runs while isDisabled is set or rigRoot is null.
 */
using UnityEngine;

public sealed class IndependentWheelGraphics : MonoBehaviour, IDisableOffScreen
{
	/// <summary>
	/// Multiplier on the per-step yaw change before it is clamped to maxSteeringAngle.
	/// </summary>
	private float _dampingReductionFactor = 10f;

	private float hitDistance;

	private int raycastMask;

	private float maxSuspensionLength = 0.32f;

	private float wheelRadius;

	private WheelHit wheelHit;

	private RaycastHit raycastHit;

	private Vector3 lastPosition;

	private float travelDistance;

	private Quaternion lastRotation;

	private float steeringAngle;

	private float maxSteeringAngle;

	private Transform rigRoot;

	private float _spinFactor = 1f;

	private int updateCounter;

	private bool isMovingBackwards;

	private bool isRearWheel;

	private bool isMirrored;

	private bool isDisabled;

	public Transform wheelToRotate;

	public Transform wheelVerticalPosition;

	public Transform lowerSuspensionArmLook;

	public Transform lowerSuspensionStretchTarget;

	public Transform upperSuspensionArmLook;

	public Transform upperSuspensionArmWheelSide;

	public Transform steeringNode;

	public Transform baseRotation;

	private float wheelSpinSpeed;

	public void InitialiseFromWheelGraphics(CubeWheel cubeWheel, WheelGraphics wheelCrashDetector, WheelCollider wheelCol, Transform rigRoot)
	{
		wheelToRotate = wheelCrashDetector.wheelToRotate;
		wheelVerticalPosition = wheelCrashDetector.wheelVerticlePosition;
		lowerSuspensionArmLook = wheelCrashDetector.lowerSuspensionArmLook;
		lowerSuspensionStretchTarget = wheelCrashDetector.lowerSuspensionStretchTarget;
		upperSuspensionArmLook = wheelCrashDetector.upperSuspensionArmLook;
		upperSuspensionArmWheelSide = wheelCrashDetector.upperSuspensionArmWheelSide;
		steeringNode = wheelCrashDetector.steeringNode;
		baseRotation = wheelCrashDetector.baseRotation;
		this.rigRoot = rigRoot;
		lastPosition = base.transform.position;
		// Only the x component of the lossy scale is applied; e.g. radius 0.5 and
		// suspensionDistance 0.2 at scale 2 give wheelRadius 1 and maxSuspensionLength 1.4.
		float x = wheelCol.transform.lossyScale.x;
		float num = wheelCol.suspensionDistance * x;
		wheelRadius = wheelCol.radius * x;
		maxSuspensionLength = wheelRadius + num;
		maxSteeringAngle = cubeWheel.maxSteeringAngle;
		// A wheel whose up axis points against the rig's right counts as mirrored, and its travel
		// sign is flipped in UpdateTravelDistance.
		isMirrored = Vector3.Dot(base.transform.up, this.rigRoot.right) < 0f;
		// A wheel behind the rig root on local z counts as a rear wheel and gets its inferred
		// steering inverted.
		isRearWheel = base.transform.localPosition.z < this.rigRoot.localPosition.z;
	}

	private void Start()
	{
		raycastMask = Layers.CollisionMask02;
		SuspensionLookAt suspensionLookAt = null;
		// Each SuspensionLookAt needs both of its ends; the lower arm gets a stretch component
		// even without a vertical-position node.
		if (upperSuspensionArmWheelSide != null && upperSuspensionArmLook != null)
		{
			suspensionLookAt = upperSuspensionArmWheelSide.gameObject.AddComponent<SuspensionLookAt>();
			suspensionLookAt.InitialiseLook(upperSuspensionArmLook, baseRotation, false);
		}
		if (upperSuspensionArmLook != null && wheelVerticalPosition != null)
		{
			suspensionLookAt = upperSuspensionArmLook.gameObject.AddComponent<SuspensionLookAt>();
			suspensionLookAt.InitialiseLook(wheelVerticalPosition, baseRotation, false);
		}
		if (lowerSuspensionArmLook != null)
		{
			if (wheelVerticalPosition != null)
			{
				suspensionLookAt = lowerSuspensionArmLook.gameObject.AddComponent<SuspensionLookAt>();
				suspensionLookAt.InitialiseLook(wheelVerticalPosition, baseRotation, true);
			}
			SuspensionStretch suspensionStretch = lowerSuspensionArmLook.gameObject.AddComponent<SuspensionStretch>();
			suspensionStretch.InitialiseStretch(lowerSuspensionStretchTarget);
		}
		if (wheelRadius > 0f)
		{
			// Converts distance to revolutions at one per circumference; e.g. radius 0.5 gives 1/π
			// ≈ 0.318 turns per unit travelled. A zero radius keeps the default of 1.
			_spinFactor = 1f / (Mathf.PI * 2f * wheelRadius);
		}
	}

	private void FixedUpdate()
	{
		if (!isDisabled && !(rigRoot == null))
		{
			UpdateTravelDistance();
			UpdateSteeringAngle();
			UpdateWheelVisuals();
		}
	}

	private void UpdateSteeringAngle()
	{
		// Yaw change of the rig since the last step, wrapped into -180..180; e.g. an euler result
		// of 359° becomes -1°.
		Quaternion quaternion = rigRoot.rotation * Quaternion.Inverse(lastRotation);
		steeringAngle = quaternion.eulerAngles.y;
		if (steeringAngle > 180f)
		{
			steeringAngle -= 360f;
		}
		// Rear wheels and reversing each flip the sign, so a rear wheel in reverse ends up with
		// the sign unchanged.
		if (isRearWheel)
		{
			steeringAngle = 0f - steeringAngle;
		}
		if (isMovingBackwards)
		{
			steeringAngle = 0f - steeringAngle;
		}
		lastRotation = rigRoot.rotation;
	}

	private void UpdateTravelDistance()
	{
		Vector3 vector = base.transform.position - lastPosition;
		travelDistance = vector.magnitude;
		// Travel is negative when moving against the rig's forward, and it is flipped again on
		// mirrored wheels so that both sides roll the same way on screen.
		if (Vector3.Dot(vector, rigRoot.forward) < 0f)
		{
			isMovingBackwards = true;
			travelDistance = 0f - travelDistance;
		}
		else
		{
			isMovingBackwards = false;
		}
		if (isMirrored)
		{
			travelDistance = 0f - travelDistance;
		}
		lastPosition = base.transform.position;
	}

	private void UpdateWheelVisuals()
	{
		// The ray reaches maxSuspensionLength + wheelRadius, but the hit distance is clamped to
		// maxSuspensionLength; a miss leaves the wheel at full extension.
		if (Physics.Raycast(base.transform.position, Vector3.down, out raycastHit, maxSuspensionLength + wheelRadius, raycastMask))
		{
			hitDistance = raycastHit.distance;
		}
		else
		{
			hitDistance = maxSuspensionLength;
		}
		float num = Mathf.Clamp(hitDistance, 0f, maxSuspensionLength);
		if ((bool)wheelVerticalPosition)
		{
			Vector3 position = wheelVerticalPosition.position;
			// The wheel centre sits (distance - radius) below this transform along the rig's up;
			// e.g. distance 1.2 with radius 0.5 puts it 0.7 down.
			position = base.transform.position - (num - wheelRadius) * rigRoot.up;
			wheelVerticalPosition.position = position;
		}
		if (steeringNode != null)
		{
			// e.g. a 1° yaw change in one step becomes 10°, then is clamped to ±maxSteeringAngle.
			steeringAngle = Mathf.Clamp(steeringAngle * _dampingReductionFactor, 0f - maxSteeringAngle, maxSteeringAngle);
			steeringNode.localRotation = Quaternion.AngleAxis(steeringAngle, Vector3.up);
		}
		if (wheelToRotate != null)
		{
			// The 60 and 0.016667 cancel and fixedDeltaTime divides out, so each step turns
			// travelDistance·_spinFactor·360°; e.g. 0.1 travel at radius 0.5 is about 11.5°.
			wheelSpinSpeed = travelDistance * 60f * _spinFactor / Time.fixedDeltaTime;
			wheelToRotate.Rotate(Vector3.forward, wheelSpinSpeed * 0.016667f * 360f * Time.fixedDeltaTime, Space.Self);
		}
	}
}
