/*
 * Thruster part that pushes its parent rigidbody along its own forward axis while the control
 * matching its set cube face is held. Update maps FacingDirection to one CubeInput flag and starts
 * or stops the jet particles. FixedUpdate then applies the force if the body exists, the player is
 * local and functions are on. The force tapers with speed toward MaxVelocity through a curve, is
 * scaled by diminishingReturns and passes through the injected WobbleDriver before being applied
 * at the jet's position.
 */
using System;
using Svelto.IoC;
using UnityEngine;

public sealed class CubeJet : MonoBehaviour, ILevelUpReceiver, IFunctionalsToggle, IDisableOffScreen, IRemoteMultiplayer
{
	/// <summary>
	/// Set by Svelto.IoC injection; Move uses it on every thrust.
	/// </summary>
	[Inject]
	internal WobbleDriver ForceModifier
	{
		private get
		{
			return this.forceModifier;
		}
		set
		{
			this.forceModifier = value;
		}
	}

	public bool isRemotePlayer
	{
		private get
		{
			return this.remotePlayer;
		}
		set
		{
			this.remotePlayer = value;
		}
	}

	public CubeFace FacingDirection
	{
		get
		{
			return this.facing;
		}
		set
		{
			this.facing = value;
		}
	}

	public CubeInput cubeInput
	{
		get
		{
			return this.inputs;
		}
	}

	public Transform JetTransform
	{
		get
		{
			return this.myTransform;
		}
	}

	public bool input
	{
		get
		{
			return this.userInput;
		}
	}

	public void SetFunctionalsEnabled(bool b)
	{
		this.canMove = b;
	}

	public void LevelUp(OverclockerLevelData data)
	{
		// Scales from thrusterTopSpeed, the MaxVelocity captured in Awake, so repeated level-ups
		// do not compound.
		this.MaxVelocity = this.thrusterTopSpeed * data.thrusterTopSpeed;
	}

	public int Level = 1;

	public float ForceMagnitude = 1f;

	public float MaxVelocity = 1f;

	private WobbleDriver forceModifier;

	private Rigidbody rbc;

	private float thrusterTopSpeed;

	private bool canMove = true;

	private bool remotePlayer;

	private CubeFace facing;

	private CubeInput inputs;

	private Transform myTransform;

	public DiminishingReturnsScalar diminishingReturns;

	private bool userInput;

	public ParticleSystem[] jetParticleSystems;

	public bool[] particlePlaying;

	private void Awake()
	{
		this.myTransform = base.transform;
		this.inputs = base.gameObject.AddComponent<CubeInput>();
		this.thrusterTopSpeed = this.MaxVelocity;
	}

	private void Start()
	{
		if (this.JetTransform.parent != null)
		{
			// Only the direct parent's rigidbody is used.
			this.rbc = this.JetTransform.parent.rigidbody;
		}
		// particlePlaying tracks each system, so Play and Stop are called only when the state
		// changes.
		this.particlePlaying = new bool[this.jetParticleSystems.Length];
		for (int i = 0; i < this.jetParticleSystems.Length; i++)
		{
			ParticleSystem particleSystem = this.jetParticleSystems[i];
			if (particleSystem != null)
			{
				particleSystem.Stop();
			}
			this.particlePlaying[i] = false;
		}
	}

	private void Move()
	{
		if (this.input)
		{
			// Forward speed is clamped to 0..MaxVelocity, so moving backwards counts as 0 and the
			// curve gets a bounded value.
			float ivfunc = Mathf.Clamp(Vector3.Dot(this.rbc.velocity, this.JetTransform.forward), 0f, this.MaxVelocity);
			float num = CurveMath.GetCurveScaledAccelerationValue(ivfunc, this.MaxVelocity, InterpollationCurve.SharpInverseSquare);
			Vector3 a = this.JetTransform.forward * this.ForceMagnitude * num * this.diminishingReturns.diminishingReturnsValue;
			a = this.ForceModifier.ModulatedForceByHeight(a, this.JetTransform.position.y);
			// Applied at the jet's position, so an off-centre jet also turns the body.
			this.rbc.AddForceAtPosition(a, this.JetTransform.position);
		}
	}

	private void UpdateParticles()
	{
		for (int i = 0; i < this.jetParticleSystems.Length; i++)
		{
			ParticleSystem particleSystem = this.jetParticleSystems[i];
			if (particleSystem != null)
			{
				// Particles stop when the control is released or functions are off.
				if (!this.input || !this.canMove)
				{
					if (this.particlePlaying[i])
					{
						particleSystem.Stop();
						this.particlePlaying[i] = false;
					}
				}
				else if (!this.particlePlaying[i])
				{
					particleSystem.Play();
					this.particlePlaying[i] = true;
				}
			}
		}
	}

	private void FixedUpdate()
	{
		if (this.rbc != null && !this.isRemotePlayer && this.canMove)
		{
			this.Move();
		}
	}

	private void Update()
	{
		this.CheckDirection();
		this.UpdateParticles();
	}

	private void CheckDirection()
	{
		switch (this.FacingDirection)
		{
		case CubeFace.Up:
			this.userInput = this.cubeInput.Up;
			break;
		case CubeFace.Down:
			this.userInput = this.cubeInput.Down;
			break;
		case CubeFace.Front:
			this.userInput = this.cubeInput.Forward;
			break;
		case CubeFace.Back:
			this.userInput = this.cubeInput.Back;
			break;
		case CubeFace.Right:
			this.userInput = this.cubeInput.Right;
			break;
		case CubeFace.Left:
			this.userInput = this.cubeInput.Left;
			break;
		}
	}

	public void Break()
	{
		// Destroys only this component, not the game object.
		UnityEngine.Object.Destroy(this);
	}
}
