/*
 * Caches a wheel's ground contact, slip, load and speed figures for other vehicle code, driven by
 * a child WheelCollider. Awake derives the reciprocal constants and base RPM limits, Start takes
 * mass from the CubeInstance and the body from the parents, and Update refreshes the ground flag
 * each frame. LevelUp rescales the RPM limits from the stored base values.
 */
using UnityEngine;

public sealed class CubeWheel : MonoBehaviour, ILevelUpReceiver, IDisableInMultiplayer, IRemoteMultiplayer
{
  #region IDisableInMultiplayer implementation
  /// <summary>
  /// Only stores and returns the flag; nothing else in this class reads it.
  /// </summary>
  public bool isRemotePlayer
  {
    get
    {
      return this.remotePlayer;
    }
    set
    {
      this.remotePlayer = value;
    }
  }
  #endregion

  /// <summary>
  /// Returns the value cached by the last Update, so it is false until the first Update runs.
  /// </summary>
  public bool GetWheelOnGround()
  {
    return this.onGround;
  }

  internal Transform wheelTransform;
  internal CubeInput cubeInput;
  internal WheelCollider wheelCollider;
  internal Transform colliderTransform;
  public bool motorized;
  public bool steerable;
  public int Level = 1;
  public float freeWheelBrakeTorque = 5f;
  public float maxTorque = 100f;
  public float motorizedBrakeTorque = 50f;
  public float stoppingBrakeTorque = 2000f;
  public float acceleration = 1f;
  public float maxSteeringAngle = 25f;
  public float maxRPM = 100f;
  public float maxRPMHeavy = 100f;
  public float massMaxSpeed = 5f;
  public float massMinSpeed = 20f;
  public float aveDragBeyondMaxSpeed = 10f;
  public float springPerMass = 5f;
  public float damperPerSpring = 0.1f;
  public float maxMassPerWheeel = 50f;
  public WheelFriction friction;
  public DiminishingReturnsScalar diminishingReturns;

  /// <summary>
  /// Set in Awake to 1/(massMinSpeed - massMaxSpeed); with the defaults 20 and 5 that is 1/15. It
  /// stays 1 when the two are equal.
  /// </summary>
  internal float inverseMassSpeedRange = 1f;
  /// <summary>
  /// Stays 1 when maxTorque is zero or negative, so load then equals the raw torque.
  /// </summary>
  private float inverseMaxTorque = 1f;

  internal float loadScale = 1f;
  /// <summary>
  /// Hold the inspector values so each LevelUp scales from the originals instead of compounding.
  /// </summary>
  private float baseMaxRPMHeavy;
  private float baseMaxRPM;
  internal float mass;
  private bool onGround;

  internal Rigidbody GetBody()
  {
    return this.body;
  }

  internal float GetSuspensionTargetPosition()
  {
    return this.suspensionTargetPosition;
  }

  private WheelHit hit = default(WheelHit);

  /// <summary>
  /// Divides by 2.5 times maxRPM: with maxRPM 100, a collider at 125 rpm gives 0.5. Negative rpm
  /// gives a negative result.
  /// </summary>
  internal float GetNormalizedRpm()
  {
    float num;
    if (this.wheelCollider != null)
    {
      num = this.wheelCollider.rpm / (this.maxRPM * 2.5f);
    }
    else
    {
      num = 0f;
    }
    return num;
  }

  internal float GetLoad()
  {
    return this.load;
  }

  /// <summary>
  /// Queries the collider directly rather than using the cached hit, so it needs the collider.
  /// Forward slip is clamped to 0..1 but sideways slip is not.
  /// </summary>
  internal float GetMaxSlip()
  {
    this.wheelCollider.GetGroundHit(out this.hit);
    float sidewaysSlip = Mathf.Abs(this.hit.sidewaysSlip);
    float forwardSlip = Mathf.Clamp(Mathf.Abs(this.hit.forwardSlip), 0f, 1f);
    return Mathf.Max(sidewaysSlip, forwardSlip);
  }

  #region unity functions
  /// <summary>
  /// Needs a WheelCollider on this object or a child, because colliderTransform is read from it
  /// straight away.
  /// </summary>
  private void Awake()
  {
    this.wheelCollider = base.GetComponentInChildren<WheelCollider>();
    this.wheelTransform = base.transform;
    this.colliderTransform = this.wheelCollider.transform;
    this.suspensionTargetPosition = this.wheelCollider.suspensionSpring.targetPosition;
    this.cubeInput = base.gameObject.AddComponent<CubeInput>();
    if (this.maxTorque > 0f)
    {
      this.inverseMaxTorque = 1f / this.maxTorque;
    }
    if (this.massMinSpeed != this.massMaxSpeed)
    {
      this.inverseMassSpeedRange = 1f / (this.massMinSpeed - this.massMaxSpeed);
    }
    this.baseMaxRPM = this.maxRPM;
    this.baseMaxRPMHeavy = this.maxRPMHeavy;
  }

  private void Start()
  {
    CubeInstance cubeInstance = base.GetComponent<CubeInstance>();
    this.mass = cubeInstance.mass;
    this.body = GameObjectUtility.FindRigidbodyInParents(base.transform);
  }

  /// <summary>
  /// Load is the motor torque as a fraction of maxTorque, e.g. 50 of 100 gives 0.5.
  /// </summary>
  public void UpdateLoad()
  {
    this.load = Mathf.Abs(this.wheelCollider.motorTorque) * this.inverseMaxTorque;
  }

  public void LevelUp(OverclockerLevelData olvl)
  {
    // With base 100 and wheelTopSpeed 1.2, maxRPM becomes 120, and it stays 120 however often the
    // same level is applied.
    this.maxRPM = this.baseMaxRPM * olvl.wheelTopSpeed;
    this.maxRPMHeavy = this.baseMaxRPMHeavy * olvl.wheelTopSpeed;
  }

  private void Update()
  {
    this.onGround = this.wheelCollider.GetGroundHit(out this.hit);
  }
  #endregion

  private Rigidbody body;
  private float suspensionTargetPosition;
  private float load;
  private bool remotePlayer;
}
