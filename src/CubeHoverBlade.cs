/*
 * Drives one hover blade on a vehicle body every physics step. It casts a ray down from the thrust
 * point, lifts toward a target height, damps vertical motion, adds forward thrust and turning
 * torque with soft speed caps, brakes drift and pushes the body downhill on slopes. Every force is
 * scaled by the body mass times massRatio, which is one over numHoverBlades, so all blades on a
 * body share its weight between them. Hover must run first in FixedUpdate because it fills hit,
 * heightMod, yChangeDamping, nearWallAddedYMass and overclockMultiplier for the later steps. An
 * optional DockBinder shares target heights between blades.
 */
using UnityEngine;

public sealed class CubeHoverBlade : MonoBehaviour, ILevelUpReceiver, IFunctionalsToggle, IDisableOffScreen, IRemoteMultiplayer
{
	public int level = 1;

	public Transform thrustTransform;

	private Transform myTransform;

	private Transform rbTransform;

	private Vector3 oldPos;

	private bool resetOldPos;

	public float bladeCarryMass = 50f;

	private float desiredHoverHeight;

	public float maxHoverHeight = 4f;

	public float heightChangeSpeed = 1f;

	public float heightThreshold = 0.25f;

	public float hoverDamping = 1f;

	public float heightChangeHoverDamping = 0.5f;

	public float maxVerticalVelocity = 0.2f;

	public float maxLateralVelocity = 2f;

	public float acceleration = 5f;

	public float exceedMaxVelocityBrake = 10f;

	public float lateralDamping = 2f;

	public float strafeSpeedMultiplier = 0.75f;

	public float turnTorque = 2f;

	public float maxAngularVelocity = 1f;

	public float angularDamping = 1f;

	public float hillSideForce = 5f;

	public float offsetForBetterBalance = 0.5f;

	/// <summary>
	/// Last downward ray result, filled by Hover and read by DoHillSideForce and GetHit.
	/// </summary>
	private RaycastHit hit;

	private Vector3 input;

	/// <summary>
	/// Lift factor set by Hover: 0.5 carries exactly this blade's share of the weight, more lifts
	/// the body and less lets it sink.
	/// </summary>
	private float heightMod;

	private float nearWallAddedYMass;

	private float massRatio;

	/// <summary>
	/// bladeCarryMass divided by this blade's share of body mass, kept in 0..1; it scales the
	/// reachable height and, floored at 0.6, the speed caps.
	/// </summary>
	private float overclockMultiplier;

	private bool isOn = true;

	private float minDistanceToGround;

	private float lastPlayTime;

	/// <summary>
	/// maxLateralVelocity before any level-up, so LevelUp scales from the base value and repeated
	/// calls do not compound.
	/// </summary>
	private float oldMaxLateralVelocity;

	private float yChangeDamping = 1f;

	private DockBinder hoverHeightSource;

	public CubeInput cubeInput { get; private set; }

	public int raycastLayer { get; private set; }

	public int numHoverBlades { private get; set; }

	public bool isRemotePlayer { private get; set; }

	public Rigidbody RB { get; private set; }

	public RaycastHit GetHit()
	{
		return this.hit;
	}

	public Transform GetRB_T()
	{
		return this.rbTransform;
	}

	public float GetDesiredHoverHeight()
	{
		return this.desiredHoverHeight;
	}

	public Vector3 GetInput()
	{
		return this.input;
	}

	private DockBinder GetHoverHeightSource()
	{
		return this.hoverHeightSource;
	}

	internal void SetHoverHeightSource(DockBinder o)
	{
		this.hoverHeightSource = o;
	}

	public void SetFunctionalsEnabled(bool onoff)
	{
		this.isOn = onoff;
	}

	public void LevelUp(OverclockerLevelData data)
	{
		this.maxLateralVelocity = this.oldMaxLateralVelocity * data.hoverbladeTopSpeed;
	}

	private void Awake()
	{
		this.cubeInput = base.gameObject.AddComponent<CubeInput>();
		this.myTransform = base.gameObject.transform;
		this.desiredHoverHeight = this.maxHoverHeight / 2f;
		this.raycastLayer = (1 << Layers.LayerIndex14 | 1 << Layers.LayerIndex12);
		this.lastPlayTime = Time.time;
		this.oldMaxLateralVelocity = this.maxLateralVelocity;
	}

	private void OnEnable()
	{
		if (this.GetHoverHeightSource() != null)
		{
			// A re-enabled blade takes the height the DockBinder reports, excluding itself,
			// instead of keeping its old target.
			this.desiredHoverHeight = this.GetHoverHeightSource().GetAverageHoverHeightExcluding(this);
		}
		// Makes ApplyHoverDamping restart its position history, so time spent disabled is not read
		// as one step of vertical motion.
		this.resetOldPos = true;
	}

	private void Start()
	{
		this.RB = GameObjectUtility.FindRigidbodyInParents(this.myTransform);
		this.rbTransform = this.RB.transform;
		// Height of the thrust point above the body's centre of mass; Hover shifts its ray origin
		// down by this amount.
		this.minDistanceToGround = this.thrustTransform.position.y - this.RB.worldCenterOfMass.y;
		if (this.GetHoverHeightSource() != null)
		{
			this.GetHoverHeightSource().ReportDesiredHeight(this.minDistanceToGround);
		}
	}

	private void ReadInput()
	{
		if (this.cubeInput.Right)
		{
			this.input.x = 1f;
		}
		else if (this.cubeInput.Left)
		{
			this.input.x = -1f;
		}
		else
		{
			this.input.x = 0f;
		}
		if (this.cubeInput.Up)
		{
			this.input.y = 1f;
		}
		else if (this.cubeInput.Down)
		{
			this.input.y = -1f;
		}
		else
		{
			this.input.y = 0f;
		}
		if (this.cubeInput.Forward)
		{
			this.input.z = 1f;
		}
		else if (this.cubeInput.Back)
		{
			this.input.z = -1f;
		}
		else
		{
			this.input.z = 0f;
		}
	}

	private void MaxHeightControl()
	{
		this.desiredHoverHeight += this.input.y * this.heightChangeSpeed * Time.deltaTime;
		// The ceiling shrinks with overclockMultiplier, e.g. max height 4 with multiplier 0.5
		// allows at most 2.
		this.desiredHoverHeight = Mathf.Clamp(this.desiredHoverHeight, 0f, this.maxHoverHeight * this.overclockMultiplier);
	}

	private float NonGroundedDistance()
	{
		if (this.GetHoverHeightSource() != null)
		{
			return this.GetHoverHeightSource().GetLowestDesiredHeight();
		}
		// Without a DockBinder the ray origin in Hover sits 1.5 units below minDistanceToGround.
		return -1.5f;
	}

	private void Hover()
	{
		this.massRatio = 1f / (float)this.numHoverBlades;
		float num = 0f;
		// The ray reaches 50 units; a miss counts as infinitely far, which gives zero lift.
		if (Physics.Raycast(this.thrustTransform.position + Vector3.down * (this.minDistanceToGround - this.NonGroundedDistance()), Vector3.down, out this.hit, 50f, this.raycastLayer))
		{
			num = this.hit.distance;
		}
		else
		{
			num = float.MaxValue;
		}
		// With target 2 and threshold 0.25: distance 1 gives 2 - 1/1.75 ≈ 1.43, distance 2 gives
		// (2.25 - 2)/0.5 = 0.5, above 2.25 gives 0. Both branches give 1 at 1.75, so lift is
		// continuous.
		if (num < this.desiredHoverHeight - this.heightThreshold)
		{
			this.heightMod = 2f - num / (this.desiredHoverHeight - this.heightThreshold);
		}
		else if (num > this.desiredHoverHeight + this.heightThreshold)
		{
			this.heightMod = 0f;
		}
		else
		{
			this.heightMod = (this.desiredHoverHeight + this.heightThreshold - num) / (this.heightThreshold * 2f);
		}
		// Turning fades with height: with max height 4 and multiplier 1, num2 is 4.25; full below
		// that, 0.5 at 6.375, none from 8.5 on.
		float num2 = this.maxHoverHeight * this.overclockMultiplier + this.heightThreshold;
		if (num < num2)
		{
			this.yChangeDamping = 1f;
		}
		else if (num < num2 * 2f)
		{
			this.yChangeDamping = Mathf.Clamp01((2f * num2 - num) / num2);
		}
		else
		{
			this.yChangeDamping = 0f;
		}
		// Vertical damping weight: 1 within max height, 0.1 beyond twice it, linear in between,
		// e.g. 0.5 at distance 6 for max height 4.
		if (num < this.maxHoverHeight * this.overclockMultiplier)
		{
			this.nearWallAddedYMass = 1f;
		}
		else if (num > this.maxHoverHeight * this.overclockMultiplier * 2f)
		{
			this.nearWallAddedYMass = 0.1f;
		}
		else
		{
			float num3 = num - this.maxHoverHeight * this.overclockMultiplier;
			float num4 = this.maxHoverHeight * this.overclockMultiplier * 2f - this.maxHoverHeight * this.overclockMultiplier;
			this.nearWallAddedYMass = Mathf.Max(1f - num3 / num4, 0.1f);
		}
		// Computed after its uses above, so this step's height tests use the previous step's
		// value. Example: mass 200 over 2 blades gives a share of 100, and 50 / 100 = 0.5.
		this.overclockMultiplier = Mathf.Clamp01(1f / (this.RB.mass * this.massRatio) * this.bladeCarryMass);
	}

	private void ApplyHeightForce()
	{
		// -gravity points up, so at heightMod 0.5 this equals mass * g * massRatio, this blade's
		// share of the weight.
		Vector3 vector = this.heightMod * 2f * this.RB.mass * -Physics.gravity * this.massRatio;
		this.RB.AddForceAtPosition(vector, this.thrustTransform.position + this.rbTransform.up * this.offsetForBetterBalance);
	}

	private void ApplyHoverDamping()
	{
		if (this.resetOldPos)
		{
			this.resetOldPos = false;
			this.oldPos = this.myTransform.position;
		}
		// Vertical movement since the last physics step stands in for velocity. Dividing by
		// maxVerticalVelocity and doubling the falling case makes rising 0.1 give 0.5 and falling
		// 0.1 give -1.
		float num = this.myTransform.position.y - this.oldPos.y;
		this.oldPos = this.myTransform.position;
		float num2 = num / this.maxVerticalVelocity;
		if (num2 < 0f)
		{
			num2 *= 2f;
		}
		float num3 = this.hoverDamping;
		if (Mathf.Abs(this.input.y) > 0.1f)
		{
			num3 = this.heightChangeHoverDamping;
		}
		// Force runs along gravity, so rising pushes down and falling pushes up.
		Vector3 vector = num3 * num2 * this.RB.mass * Physics.gravity * this.massRatio * this.nearWallAddedYMass;
		this.RB.AddForceAtPosition(vector, this.thrustTransform.position + this.rbTransform.up * this.offsetForBetterBalance);
	}

	private void ForwardLateralForce()
	{
		if (Mathf.Abs(this.input.z) > 0.1f)
		{
			// Clamp with the value as its own upper bound acts only as a floor, so the cap never
			// drops below 0.6 of maxLateralVelocity.
			float num = this.maxLateralVelocity * Mathf.Clamp(this.overclockMultiplier, 0.6f, this.overclockMultiplier);
			float num2 = this.RB.velocity.magnitude * Vector3.Dot(this.RB.velocity.normalized, this.rbTransform.forward);
			float num3;
			// Full thrust below the cap or when input opposes motion. Above the cap it fades to
			// zero over the next 25%, e.g. cap 2 and speed 2.25 give 1 - 2 * 0.25 = 0.5.
			if (Mathf.Abs(num2) < num || Mathf.Sign(num2) != Mathf.Sign(this.input.z))
			{
				num3 = 1f;
			}
			else
			{
				num3 = 1f - Mathf.Clamp01(1f / (num * 0.25f) * (Mathf.Abs(num2) - num));
			}
			Vector3 vector = num3 * this.RB.mass * this.input.z * this.rbTransform.forward * this.acceleration * this.massRatio;
			this.RB.AddForce(vector);
		}
	}

	private void MaxVelocityBrake()
	{
		Vector3 vector = new Vector3(this.RB.velocity.x, 0f, this.RB.velocity.z);
		float num = this.maxLateralVelocity * Mathf.Clamp(this.overclockMultiplier, 0.6f, this.overclockMultiplier);
		if (vector.magnitude > num)
		{
			// Only horizontal speed is capped; the brake grows with the excess times
			// exceedMaxVelocityBrake.
			float num2 = (vector.magnitude - num) * this.exceedMaxVelocityBrake * this.RB.mass * this.massRatio;
			Vector3 vector2 = -vector.normalized * num2;
			this.RB.AddForce(vector2);
		}
	}

	private void LateralDamping()
	{
		Vector3 vector = new Vector3(this.RB.velocity.x, 0f, this.RB.velocity.z);
		// Each component is scaled again by speed, so damping grows with the square of speed.
		float num = Vector3.Dot(this.rbTransform.forward, vector) * vector.magnitude;
		float num2 = Vector3.Dot(this.rbTransform.right, vector) * vector.magnitude;
		// Forward motion is damped only without forward input; sideways drift always is.
		if (Mathf.Abs(this.input.z) < 0.1f)
		{
			this.RB.AddForce(-this.rbTransform.forward * num * this.lateralDamping * this.RB.mass * this.massRatio);
		}
		this.RB.AddForce(-this.rbTransform.right * num2 * this.lateralDamping * this.RB.mass * this.massRatio);
	}

	private void AddAngularVelocity()
	{
		if (Mathf.Abs(this.input.x) > 0.1f)
		{
			float num = this.maxAngularVelocity * Mathf.Clamp(this.overclockMultiplier, 0.6f, this.overclockMultiplier);
			float num2;
			// Same soft cap as the forward thrust, applied to yaw rate; yChangeDamping weakens
			// turning when the ground is far.
			if (Mathf.Abs(this.RB.angularVelocity.y) < num || Mathf.Sign(this.RB.angularVelocity.y) != Mathf.Sign(this.input.x))
			{
				num2 = 1f;
			}
			else
			{
				num2 = 1f - Mathf.Clamp01(1f / (num * 0.25f) * (Mathf.Abs(this.RB.angularVelocity.y) - num));
			}
			this.RB.AddTorque(this.rbTransform.up * num2 * this.yChangeDamping * this.RB.mass * this.input.x * this.turnTorque * this.massRatio);
		}
	}

	private void AngularVelocityDamping()
	{
		float num = this.maxAngularVelocity * Mathf.Clamp(this.overclockMultiplier, 0.6f, this.overclockMultiplier);
		float num2;
		// Spin against the input is damped in full, spin along it only above the cap, because
		// Clamp(num3, 0, num3) keeps num3 at least 0. With no input all yaw is damped.
		if (Mathf.Abs(this.input.x) > 0.1f)
		{
			if (Mathf.Sign(this.input.x) != Mathf.Sign(this.RB.angularVelocity.y))
			{
				num2 = 1f / num * this.RB.angularVelocity.y;
			}
			else
			{
				float num3 = Mathf.Sign(this.input.x) * this.RB.angularVelocity.y - num;
				num2 = 1f / num * Mathf.Clamp(num3, 0f, num3) * Mathf.Sign(this.input.x);
			}
		}
		else
		{
			num2 = 1f / num * this.RB.angularVelocity.y;
		}
		// The sign of up · world up flips the torque when the body is upside down, so damping
		// still opposes the spin.
		this.RB.AddTorque(this.rbTransform.up * Mathf.Sign(Vector3.Dot(this.rbTransform.up, Vector3.up)) * -num2 * this.angularDamping * this.RB.mass * this.massRatio);
	}

	private void DoHillSideForce()
	{
		// Strength is 0.25 plus the normal's up component, kept in 0..1. The double cross product
		// lies in the ground plane pointing uphill, is zero on flat ground, and is negated to push
		// downhill.
		float num = Vector3.Dot(this.hit.normal, Vector3.up);
		float value = 0.25f + num;
		value = Mathf.Clamp01(value);
		Vector3 vector = Vector3.Cross(Vector3.Cross(this.hit.normal, Vector3.up), this.hit.normal);
		this.RB.AddForce(-vector * this.hillSideForce * value * this.RB.mass * this.massRatio);
	}

	private void Update()
	{
		this.ReadInput();
	}

	private void FixedUpdate()
	{
		// Physics is skipped for the first 0.1 s after Awake.
		if (Time.time < this.lastPlayTime + 0.1f)
		{
			return;
		}
		if (this.RB != null && !this.isRemotePlayer && !this.RB.isKinematic && this.isOn && this.numHoverBlades > 0)
		{
			// numHoverBlades > 0 above keeps the division in Hover valid.
			this.Hover();
			this.MaxHeightControl();
			this.ApplyHeightForce();
			this.ApplyHoverDamping();
			this.ForwardLateralForce();
			this.MaxVelocityBrake();
			this.LateralDamping();
			this.AddAngularVelocity();
			this.AngularVelocityDamping();
			this.DoHillSideForce();
		}
	}
}
