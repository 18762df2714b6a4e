/*
 * Turns a part's directional input into flap movement and applies aerodynamic forces to the
 * rigidbody of the part's parent. Each Update mixes the input into one flap value, based on which
 * face the part sits on, and steps the flap transform. Each physics step only acts on aerofoils of
 * the player's vehicle while functionals are on. It then computes a mass ratio and speed and
 * alignment factors, which all later forces read. Wings add lift and banking, and every aerofoil
 * adds flap, lateral and drag forces. LevelUp rescales the drag speed window from base values that
 * Start captures.
 */
using Mothership;
using Svelto.IoC;
using UnityEngine;

public sealed class CubeAerofoil : MonoBehaviour, ILevelUpReceiver, IFunctionalsToggle
{
	/// <summary>
	/// Decided once in Start from the target lookup; gates physics and registry membership.
	/// </summary>
	private bool isPlayerAerofoil;

	/// <summary>
	/// Unity calls OnEnable before Start, so this keeps OnEnable and OnDisable away from the
	/// registry until Start has set isPlayerAerofoil.
	/// </summary>
	private bool started;

	public Transform AerofoilTransform;

	public Transform flap;

	public float flapForceScalar;

	public float lateralForceScalar;

	public float liftAccel;

	public float maxLiftVelocity;

	public float optimumVelocity;

	public float bankingForce;

	public float angularDragMax;

	public float maxCarryingMass;

	public float flapSpeed;

	/// <summary>
	/// Weight between horizontal and vertical input in the flap mix; with 0.25 on a right face, y=1
	/// and x=0 give 0.75.
	/// </summary>
	public float XToYRatio;

	public AnimationCurve liftRatio;

	public DiminishingReturnsScalar verticalDiminishingReturns;

	public DiminishingReturnsScalar horizontalDiminishingReturns;

	public float horizontalCarryingMassScale = 3f;

	public float dragMinVelocity = 16f;

	public float dragMaxVelocity = 20f;

	public float numAerofoilsForMaxAngularDrag = 5f;

	public float massWithFullLift = 100f;

	public float massWithNoLift = 1000f;

	private float flapInput;

	private Vector3 inputVector;

	/// <summary>
	/// The flap transform is rotated incrementally, so the previous angle must be kept to undo it
	/// before applying the new one.
	/// </summary>
	private float flapAngle;

	private float previousFlapAngle;

	private Transform bodyTransform;

	/// <summary>
	/// Ranges 0 to 1: forward speed as a fraction of optimumVelocity.
	/// </summary>
	private float speedFactor;

	private float alignmentFactor;

	private float dragVelocityRange;

	/// <summary>
	/// Ranges 0 to 1: carrying mass from the registry as a fraction of body mass.
	/// </summary>
	private float massRatio;

	private float maxCeiling = 1f;

	private float baseDragMinVelocity;

	private float baseDragMaxVelocity;

	private bool functionalsEnabled = true;

	private AerofoilController aerofoilRegistry;

	private WobbleDriver windModel;

	private TargetAssignments targetFilter;

	private TargetIndexTable targetLookup;

	private TargetObjectProvider targetResolver;

	private CubeFace facing;

	private CubeInput cubeInputComponent;

	private bool inputEnabled;

	/// <summary>
	/// When 1, vertical input is inverted; it also sets the sign of the banking direction.
	/// </summary>
	private int yInput;

	private int xInput;

	private bool isWing;

	/// <summary>
	/// Scales lift, banking, flap and drag forces; invComRatio scales only the lateral force.
	/// </summary>
	private float comRatio;

	private float invComRatio;

	private Rigidbody body;

	public CubeAerofoil()
	{
	}

	[Inject]
	internal AerofoilController AerofoilRegistry
	{
		private get
		{
			return aerofoilRegistry;
		}
		set
		{
			aerofoilRegistry = value;
		}
	}

	[Inject]
	internal WobbleDriver WindModel
	{
		private get
		{
			return windModel;
		}
		set
		{
			windModel = value;
		}
	}

	[Inject]
	internal TargetAssignments TargetFilter
	{
		private get
		{
			return targetFilter;
		}
		set
		{
			targetFilter = value;
		}
	}

	[Inject]
	internal TargetIndexTable TargetLookup
	{
		private get
		{
			return targetLookup;
		}
		set
		{
			targetLookup = value;
		}
	}

	[Inject]
	internal TargetObjectProvider TargetResolver
	{
		private get
		{
			return targetResolver;
		}
		set
		{
			targetResolver = value;
		}
	}

	private CubeFace GetFacingDirection()
	{
		return facing;
	}

	public CubeFace facingDirection
	{
		set
		{
			facing = value;
		}
	}

	private CubeInput GetCubeInput()
	{
		return cubeInputComponent;
	}

	public CubeInput cubeInput
	{
		set
		{
			cubeInputComponent = value;
		}
	}

	public bool input
	{
		set
		{
			inputEnabled = value;
		}
	}

	private int GetYInputDir()
	{
		return yInput;
	}

	public int yInputDir
	{
		set
		{
			yInput = value;
		}
	}

	private int GetXInputDir()
	{
		return xInput;
	}

	public int xInputDir
	{
		set
		{
			xInput = value;
		}
	}

	public bool iAmAWing
	{
		get
		{
			return isWing;
		}
	}

	private void SetIsWing(bool value)
	{
		isWing = value;
	}

	public float COMRatio
	{
		get
		{
			return comRatio;
		}
		set
		{
			comRatio = value;
		}
	}

	public float invCOMRatio
	{
		get
		{
			return invComRatio;
		}
		set
		{
			invComRatio = value;
		}
	}

	public Rigidbody Body
	{
		get
		{
			return body;
		}
		set
		{
			body = value;
		}
	}

	public void SetFunctionalsEnabled(bool enabled)
	{
		functionalsEnabled = enabled;
	}

	/// <summary>
	/// Depends on base values captured in Start: base 16 and 20 with aerofoilTopSpeed 1.5 give 24
	/// and 30, a range of 6.
	/// </summary>
	public void LevelUp(OverclockerLevelData levelData)
	{
		maxCeiling = levelData.aerofoilMaxCeiling;
		dragMinVelocity = baseDragMinVelocity * levelData.aerofoilTopSpeed;
		dragMaxVelocity = baseDragMaxVelocity * levelData.aerofoilTopSpeed;
		dragVelocityRange = dragMaxVelocity - dragMinVelocity;
	}

	/// <summary>
	/// Goes through the setter so a CubeInput exists before the first Update reads it.
	/// </summary>
	private void Awake()
	{
		cubeInput = gameObject.AddComponent<CubeInput>();
	}

	private void Start()
	{
		if (transform.parent != null)
		{
			Body = transform.parent.rigidbody;
			bodyTransform = Body.transform;
		}
		// A wing needs its forward at least slightly along the body's forward (|dot| > 0.1) and
		// its up tilted away from the body's up (|dot| < 0.9). A part rolled 90 degrees about the
		// body's forward has up dot 0 and counts as a wing; one mounted flat has up dot 1 and does
		// not.
		if (Mathf.Abs(Vector3.Dot(bodyTransform.forward, AerofoilTransform.forward)) > 0.1f && Mathf.Abs(Vector3.Dot(bodyTransform.up, AerofoilTransform.up)) < 0.9f)
		{
			SetIsWing(true);
		}
		else
		{
			SetIsWing(false);
		}
		// Maps the vehicle root to a player target id, then to an index, and asks whether that
		// slot belongs to the player.
		GameObject rootObject = GameObjectUtility.GetRootObject(transform);
		int targetId = TargetResolver.Choose(TargetType.Player, rootObject);
		int playerIndex = TargetLookup.Get(TargetType.Player, targetId);
		isPlayerAerofoil = TargetFilter.IsPlayerSlot(playerIndex);
		if (isPlayerAerofoil)
		{
			AerofoilRegistry.Register(this);
		}
		started = true;
		// Captured once, after inspector values and before any LevelUp.
		baseDragMinVelocity = dragMinVelocity;
		baseDragMaxVelocity = dragMaxVelocity;
		dragVelocityRange = dragMaxVelocity - dragMinVelocity;
	}

	/// <summary>
	/// Each axis is -1, 0 or 1; Right beats Left, Up beats Down and Forward beats Back when both
	/// are held.
	/// </summary>
	private Vector3 ReadInputVector(CubeInput state)
	{
		var vect3 = new Vector3();
		if (state.Right)
		{
			vect3.x = 1f;
		}
		else
		{
			if (state.Left)
			{
				vect3.x = -1f;
			}
			else
			{
				vect3.x = 0f;
			}
		}
		if (state.Up)
		{
			vect3.y = 1f;
		}
		else
		{
			if (state.Down)
			{
				vect3.y = -1f;
			}
			else
			{
				vect3.y = 0f;
			}
		}
		if (GetYInputDir() == 1)
		{
			vect3.y = -vect3.y;
		}
		if (state.Forward)
		{
			vect3.z = 1f;
		}
		else
		{
			if (state.Back)
			{
				vect3.z = -1f;
			}
			else
			{
				vect3.z = 0f;
			}
		}
		return vect3;
	}

	/// <summary>
	/// Expresses the offset in the body's local frame before dropping local y, so the result is the
	/// distance in the body's own horizontal plane.
	/// </summary>
	public float FlatDistanceToCOM()
	{
		Quaternion inverseRotation = Quaternion.Inverse(Body.rotation);
		Vector3 offset = inverseRotation * (Body.worldCenterOfMass - AerofoilTransform.position);
		offset.y = 0f;
		return offset.magnitude;
	}

	private void UpdateFlapInput()
	{
		// Without a CubeInput the last inputVector is reused.
		if (GetCubeInput() != null)
		{
			inputVector = ReadInputVector(GetCubeInput());
		}
		// Other faces leave flapInput at its previous value. Up and Down faces ignore vertical
		// input and take their sign from xInput.
		switch (GetFacingDirection())
		{
		case CubeFace.Right:
			flapInput = inputVector.y * (1f - XToYRatio) + inputVector.x * XToYRatio;
			break;
		case CubeFace.Left:
			flapInput = -inputVector.y * (1f - XToYRatio) + inputVector.x * XToYRatio;
			break;
		case CubeFace.Up:
			flapInput = GetXInputDir() * inputVector.x * (1f - XToYRatio);
			break;
		case CubeFace.Down:
			flapInput = -GetXInputDir() * inputVector.x * (1f - XToYRatio);
			break;
		}
	}

	/// <summary>
	/// Per Update call the angle moves by flapSpeed toward the input sign, capped at ±40. With no
	/// input it returns toward 0 without overshooting: 5 with flapSpeed 3 gives 2, then 0.
	/// </summary>
	private void UpdateFlap()
	{
		if (flapInput == 0f)
		{
			if (previousFlapAngle > 0f)
			{
				flapAngle = Mathf.Clamp(previousFlapAngle - flapSpeed, 0f, 80f);
			}
			if (previousFlapAngle < 0f)
			{
				flapAngle = Mathf.Clamp(previousFlapAngle + flapSpeed, -80f, 0f);
			}
		}
		else
		{
			flapAngle = Mathf.Clamp(flapAngle + Mathf.Sign(flapInput) * flapSpeed, -40f, 40f);
		}
		// Undoing the previous angle first leaves the transform at rest plus flapAngle, so
		// rotation error does not build up.
		flap.transform.Rotate(-Vector3.right, -previousFlapAngle);
		flap.transform.Rotate(-Vector3.right, flapAngle);
		previousFlapAngle = flapAngle;
	}

	private void Update()
	{
		if (functionalsEnabled)
		{
			UpdateFlapInput();
		}
		else
		{
			// Forcing zero input lets the flap settle back to rest while functionals are off.
			flapInput = 0f;
		}
		UpdateFlap();
	}

	private void UpdateSpeedFactor()
	{
		float forwardSpeed = Body.velocity.magnitude * Mathf.Clamp01(Mathf.Abs(Vector3.Dot(AerofoilTransform.forward, Body.velocity.normalized)));
		// Optimum 20 gives 1 at a forward speed of 30 (capped) and 0.5 at 10.
		speedFactor = 1f / optimumVelocity * Mathf.Abs(Mathf.Clamp(forwardSpeed, 0f, optimumVelocity));
	}

	private void UpdateAlignmentFactor()
	{
		// Ratio of the velocity's share along forward to its share along up; forward 0.6 and up
		// 0.8 give 0.75. The 0.0001 floor avoids division by zero when the velocity lies in the
		// aerofoil's plane.
		alignmentFactor = Mathf.Clamp01(Mathf.Abs(Vector3.Dot(AerofoilTransform.forward, Body.velocity.normalized)) / Mathf.Clamp(Mathf.Abs(Vector3.Dot(AerofoilTransform.up, Body.velocity.normalized)), 0.0001f, 1f));
	}

	private void ApplyLift()
	{
		Vector3 lift;
		float verticalSpeed = Body.velocity.magnitude * Mathf.Clamp(Vector3.Dot(Vector3.up, Body.velocity.normalized), -1f, 1f);
		// Falls linearly from 1 when level or descending to 0 at maxLiftVelocity climbing;
		// maxLiftVelocity 10 and a climb of 5 give 0.5.
		float verticalFactor = 1f - 1f / maxLiftVelocity * Mathf.Clamp(verticalSpeed, 0f, maxLiftVelocity);
		// Lift fades as the body tilts away from upright.
		float uprightFactor = Mathf.Clamp01(Mathf.Abs(Vector3.Dot(Vector3.up, bodyTransform.up)));
		float liftMagnitude = Body.mass * liftAccel * verticalFactor * speedFactor * alignmentFactor * COMRatio * uprightFactor * massRatio;
		lift = Vector3.up * liftMagnitude;
		// The wind model scales the force using the part's height and maxCeiling.
		lift = WindModel.ScaleForce(lift, AerofoilTransform.position.y, maxCeiling);
		Debug.DrawRay(Body.worldCenterOfMass, lift * 0.01f, Color.magenta);
		if (lift.magnitude > 0f)
		{
			Body.AddForce(lift);
		}
	}

	private void ApplyBanking()
	{
		// Largest when the body is rolled (up not vertical) while its nose stays level; zero when
		// upright or pointing straight up or down.
		float bankFactor = Mathf.Clamp01((1f - Mathf.Abs(Vector3.Dot(bodyTransform.up, Vector3.up))) * (1f - Mathf.Abs(Vector3.Dot(bodyTransform.forward, Vector3.up))));
		// Horizontal, perpendicular to the nose; the side follows the roll direction times
		// -yInput.
		Vector3 bankDirection = Vector3.Cross(Vector3.up, bodyTransform.forward) * Mathf.Sign(Vector3.Dot(bodyTransform.right, Vector3.up) * -GetYInputDir());
		float bankMagnitude = Body.mass * massRatio * speedFactor * alignmentFactor * COMRatio * bankingForce * bankFactor;
		Vector3 bankForce = bankDirection * bankMagnitude;
		Debug.DrawRay(AerofoilTransform.position, bankForce * 0.01f, Color.green);
		if (bankForce.magnitude > 0f)
		{
			// Applied at the part's position, so it also adds torque.
			Body.AddForceAtPosition(bankForce, AerofoilTransform.position);
		}
	}

	private void ApplyFlapForce()
	{
		// Signed, so moving backward reverses the flap force.
		float forwardSpeed = Body.velocity.magnitude * Vector3.Dot(AerofoilTransform.forward, Body.velocity.normalized);
		float speedRatio = 1f / optimumVelocity * Mathf.Clamp(forwardSpeed, -optimumVelocity, optimumVelocity);
		Vector3 force = AerofoilTransform.right * flapInput * speedRatio * flapForceScalar * COMRatio * massRatio * Body.mass;
		force = WindModel.ScaleForce(force, AerofoilTransform.position.y, maxCeiling);
		Debug.DrawRay(AerofoilTransform.position, force * 0.01f, Color.cyan);
		if (force.magnitude > 0f)
		{
			Body.AddForceAtPosition(force, AerofoilTransform.position);
		}
	}

	private void ApplyLateralForce()
	{
		float lateralSpeed = Vector3.Dot(AerofoilTransform.right, Body.velocity);
		float lateralMagnitude = Body.mass * massRatio * invCOMRatio * lateralSpeed * speedFactor * alignmentFactor * lateralForceScalar;
		// Opposes and scales with sideways velocity along the part's right, damping sideslip.
		Vector3 force = -AerofoilTransform.right * lateralMagnitude;
		force = WindModel.ScaleForce(force, AerofoilTransform.position.y, maxCeiling);
		Debug.DrawRay(AerofoilTransform.position, force * 0.01f, Color.blue);
		if (force.magnitude > 0f)
		{
			Body.AddForceAtPosition(force, AerofoilTransform.position);
		}
	}

	private void ApplyDrag()
	{
		// Falling reduces the effective speed by up to 1.4.
		float fallSpeed = Mathf.Clamp(Vector3.Dot(Body.velocity, Vector3.down), 0f, 1f) * 1.4f;
		float effectiveSpeed = Body.velocity.magnitude - fallSpeed;
		// Speeds below dragMinVelocity give a zero input; the excess is clamped to the window and
		// sampled on a square curve.
		float dragCurve = CurveMath.Sample(Mathf.Clamp(effectiveSpeed - dragMinVelocity, 0f, dragVelocityRange), dragVelocityRange, InterpollationCurve.Square);
		// Speed divided by fixedDeltaTime times mass is the force that cancels the whole velocity
		// in one step, reached when dragCurve and COMRatio are 1.
		float dragMagnitude = Body.mass * COMRatio * (Body.velocity.magnitude * (1f / Time.fixedDeltaTime)) * dragCurve;
		Body.AddForce(-1f * Body.velocity.normalized * dragMagnitude);
	}

	private void FixedUpdate()
	{
		if (Body != null && isPlayerAerofoil && functionalsEnabled)
		{
			if (iAmAWing)
			{
				// Mass 200 with a carrying mass of 150 gives 0.75; 300 is clamped to give 1. Wings
				// use vertical carrying mass, others horizontal.
				massRatio = 1f / Body.mass * Mathf.Clamp(AerofoilRegistry.GetVerticalCarryingMass(), 0f, Body.mass);
			}
			else
			{
				massRatio = 1f / Body.mass * Mathf.Clamp(AerofoilRegistry.GetHorizontalCarryingMass(), 0f, Body.mass);
			}
			// These factors must be refreshed before the Apply methods below read them.
			UpdateSpeedFactor();
			UpdateAlignmentFactor();
			if (iAmAWing)
			{
				ApplyLift();
				ApplyBanking();
			}
			ApplyFlapForce();
			ApplyLateralForce();
			ApplyDrag();
		}
	}

	/// <summary>
	/// Re-enters the registry after a disable, but only once Start has classified the part.
	/// </summary>
	private void OnEnable()
	{
		if (started && isPlayerAerofoil)
		{
			AerofoilRegistry.Register(this);
		}
	}

	private void OnDisable()
	{
		if (started && isPlayerAerofoil)
		{
			AerofoilRegistry.Unregister(this);
		}
	}
}
