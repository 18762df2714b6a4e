/*
 * Animates a burst of energy particles by hand. Each particle is moved by its own chain of
 * coroutines, which write into one shared array, and Update copies that array into coreParticles
 * every frame. On activation every particle launches upward from the parent's position. It then
 * swirls toward the robot while IsPickedUp is true, or toward DropOffPoint otherwise. Particles
 * that arrive while picked up fly out and orbit the robot's center of mass until IsPickedUp is
 * cleared, then swirl to the drop-off point and expire. RobotRB must be set before activation,
 * because the picked-up phases read its center of mass.
 */
using UnityEngine;
using System.Collections;

public class ProtoniumCoreParticles : MonoBehaviour
{
	public					ProtoniumCoreController	tempCoreEffect;
	
	public					bool					playEffect;
	/// <summary>
	/// Maximum speed passed to SmoothDamp while a particle orbits, so a fast-moving robot can
	/// outrun its orbiters.
	/// </summary>
	public					float					tempMAXSPEED = 16.0f;

	private					Camera					tempCamera;
	private					bool					showParticles = false;
	public					bool					resize = true;
	public					bool					fadeOut = true;
	private					bool					isPickedUp = false;
							/// <summary>
							/// Set once the object has been moved under the camera, so later
							/// activations keep that placement.
							/// </summary>
							bool					isHome = false;
	/// <summary>
	/// x is the swirl progress below which a particle fades in, and y is the progress above which
	/// it fades out. Swirl progress never exceeds 1, so a y of 1 leaves particles fully opaque
	/// until they expire.
	/// </summary>
	public					Vector2					fadeInOut = new Vector2(0.25f, 1f);
	public					int						particleCount = 12;
	public					float					particleLife = 1f;
	public					float					particleSize = 1f;
	public					float					velocityScale = 2f;
	/// <summary>
	/// Starting scale of the swirl's sine wobble; it shrinks to 1 by two thirds of the swirl while
	/// the wobble itself fades to zero.
	/// </summary>
	[Range(1f, 100f)] public float					amplitude = 3f;
	/// <summary>
	/// Number of half sine cycles the swirl wobble completes over particleLife, because the phase
	/// is progress times pi times waves.
	/// </summary>
	[Range(1, 10)] public	int						waves = 4;
	/// <summary>
	/// Upper bound of the random delay before each particle appears, which staggers the burst.
	/// </summary>
	public					float					launchOffset = 0.3f;
	public					float					upwardLife = 0.46f;
	/// <summary>
	/// Distance from the launch origin to the apex, along a random direction that always points
	/// upward.
	/// </summary>
	public					float					upwardHeight = 8f;
	public					float					upwardAmplitude = 2f;
	public					int						upwardWaves = 1;

	private					Transform				myParticleSystem;	
	public					Rigidbody				robotRB;
							Vector3					dropOffPoint;
	/// <summary>
	/// Each particle's coroutine writes only its own index, and Update uploads the whole array. The
	/// array is reallocated on every activation, so all older coroutines must be stopped before
	/// that happens.
	/// </summary>
	private					ParticleSystem.Particle[] particleArray = new ParticleSystem.Particle[1];

	public					float					orbitDistance = 2f;
	public					float					orbitVelocity = 0.5f;
	public					float					orbitSize = 0.35f;

	public ParticleSystem	coreParticles;
	public UnityEngine.Color particleColor;



	
	//	PROPERTIES
	public bool IsPickedUp { set { this.isPickedUp = value; } }
	/// <summary>
	/// Read every frame by the swirl when not picked up, so changing it redirects particles already
	/// swirling.
	/// </summary>
	public Vector3 DropOffPoint { set { this.dropOffPoint = value; } }
	public Rigidbody RobotRB { set { this.robotRB = value; } }

	// Use this for initialization
	void Start ()
	{
		tempCamera = Camera.main;
		myParticleSystem = transform.parent;
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Inspector trigger: plays the effect once, resets itself and also shrinks the core's
		// sphere.
		if (playEffect) {
			playEffect = false;
			PickedUp ();
			tempCoreEffect.ShrinkCoreSphere ();
		}
		// Particles are simulated entirely in the coroutines; without this upload their positions,
		// colours and sizes would never reach the particle system.
		if (showParticles) {
			coreParticles.SetParticles (particleArray, particleArray.Length);
		}
	}





	public void PickedUp ()
	{
		ActivateParticleSystem ();
		Debug.Log ("particle activate");
	}
	
	private void ActivateParticleSystem ()
	{
		// Stops every running particle coroutine, including chained orbit and swirl phases, before
		// the array they index is replaced.
		StopAllCoroutines ();
		
		particleArray = new ParticleSystem.Particle[particleCount];
		showParticles = true;
		isPickedUp = true;
		
		for (int i = 0; i < particleArray.Length; i++) {
			particleArray [i].position = myParticleSystem.position;
			// Clear until the particle's launch delay ends, so waiting particles stay invisible at
			// the origin.
			particleArray [i].color = Color.clear;
			particleArray [i].size = particleSize;
			
			StartCoroutine (InitializeTowardsEnergy (i, myParticleSystem.position));
		}
		
		// Runs only on the first activation: the object is reparented to the main camera and
		// placed 40 units in front of it. myParticleSystem was cached in Start, so launches still
		// start from the original parent.
		if (tempCamera != null && !isHome) {
			isHome = true;
			transform.parent = tempCamera.transform;
			transform.localScale = Vector3.one;
			transform.rotation = Quaternion.identity;
			transform.localPosition = Vector3.zero + Vector3.forward * 40f;
		}
	}




	/// <summary>
	/// Runs after a swirl ends while picked up. It moves the particle out to a fixed anchor over
	/// two seconds, orbits until IsPickedUp is cleared, then hands off to a swirl toward the
	/// drop-off point.
	/// </summary>
	IEnumerator InitializeOrbitEnergy (int index)
	{
		Vector3 lastPosition = Vector3.zero;
		Vector3 velocityDelta = Vector3.zero;
		particleArray [index].color = particleColor;
		particleArray [index].size = orbitSize;
		

		float elapsed = 0f;
		float blend = 0f;

		Vector3 orbX = Vector3.zero;
		Vector3 depthDirection = Vector3.zero;
		Vector3 orbitAnchor = Vector3.zero;
		Vector3 orbitTarget = Vector3.zero;

		float orbitAngle = 0f;
		float orbitSpeed = 1.2566371f;
		Vector3 orbitFrequency = Vector3.zero;

		float offsetX = 0f;
		float offsetY = 0f;
		float z = 0f;

		Vector3 smoothVelocity = Vector3.zero;






		//
		//	STEP 1 - Move out from the robot.
		//
		orbX = (Random.Range (0, 2) == 1) ? Vector3.left : Vector3.right;
		depthDirection = (Random.Range (0, 2) == 1) ? Vector3.forward : Vector3.back;
		
		// The anchor is orbitDistance up and orbitDistance to a random side and depth. It stays
		// fixed in world space while the lerp's start point follows the robot.
		orbitAnchor = particleArray [index].position + new Vector3 (orbX.x * orbitDistance, orbitDistance, depthDirection.z * orbitDistance);
		

		while (elapsed < 2f) {
			
			lastPosition = particleArray [index].position;
			blend = elapsed / 2f;
			elapsed += Time.deltaTime;
			
			particleArray [index].position = Vector3.Lerp (robotRB.worldCenterOfMass, orbitAnchor, blend);
			velocityDelta = lastPosition - particleArray [index].position;
			particleArray [index].velocity = velocityDelta * velocityScale;
			yield return null;
		}
		





		//
		//	STEP 2 - Orbit while picked up.
		//
		orbitFrequency = new Vector3 (Random.Range (-2.5f, 2.5f), Random.Range (-2.5f, 2.5f), Random.Range (-2.5f, 2.5f));

		// Each axis oscillates at its own random rate in [-2.5, 2.5], so the target wanders inside
		// a box of plus or minus orbitDistance around the center of mass. SmoothDamp with a 0.3
		// second smoothing time keeps the particle trailing behind it.
		while (isPickedUp) {
			
			lastPosition = particleArray [index].position;
			orbitAngle += orbitSpeed * Time.deltaTime;
			
			offsetX = Mathf.Cos (orbitAngle * orbitFrequency.x) * orbitDistance;
			offsetY = Mathf.Sin (orbitAngle * orbitFrequency.y) * orbitDistance;
			z = Mathf.Sin (orbitAngle * orbitFrequency.z) * orbitDistance;
			
			orbitTarget = new Vector3 (robotRB.worldCenterOfMass.x + offsetX, robotRB.worldCenterOfMass.y + offsetY, robotRB.worldCenterOfMass.z + z);
			
			particleArray [index].position = Vector3.SmoothDamp (particleArray [index].position, orbitTarget, ref smoothVelocity, 0.3f, tempMAXSPEED);
			
			velocityDelta = lastPosition - particleArray [index].position;
			particleArray [index].velocity = velocityDelta * orbitVelocity;
			yield return null;
		}
		
		
		
		
		
		
		
		//
		//	STEP 3 - Swirl away once dropped.
		//
		StartCoroutine (InitializeSwirlEnergy (index, particleArray [index].position));
	}










	/// <summary>
	/// Launch phase: after a random delay the particle wobbles along a slerp toward an apex above
	/// the origin. For the last fifth of upwardLife it bends toward the robot or the drop-off
	/// point, and the swirl then continues from wherever it stopped.
	/// </summary>
	IEnumerator InitializeTowardsEnergy (int index, Vector3 launchOrigin)
	{
		int rx = (Random.Range (0, 2) != 0) ? -1 : 1;
		int ry = (Random.Range (0, 2) != 0) ? -1 : 1;
		int rz = (Random.Range (0, 2) != 0) ? -1 : 1;

		float dirX = rx;
		float dirY = ry;
		float dirZ = rz;
		
		// Each axis gets a random sign and a magnitude between 0.5 and 1.5, giving each particle
		// its own apex direction and wobble shape.
		dirX *= Random.Range (0.5f, 1.5f);
		dirY *= Random.Range (0.5f, 1.5f);
		dirZ *= Random.Range (0.5f, 1.5f);
		
		float amplitude2 = upwardAmplitude * 0.5f;

		Vector3 previousPosition = Vector3.zero;
		Vector3 velocityDelta = Vector3.zero;
		
		float sphereTimer = 0f;
		float progress = 0f;
		
		Vector3 offset = Vector3.zero;
		
		Vector3 upPosition = launchOrigin;
		// Abs on y keeps the apex above the origin. For example, directions (-1.2, -0.7, 0.9) with
		// upwardHeight 8 put the apex at (-9.6, 5.6, 7.2) from the origin.
		Vector3 apex = upPosition + new Vector3 (dirX, Mathf.Abs (dirY), dirZ) * upwardHeight;
		
		float angularFrequency = Mathf.PI * upwardWaves;
		
		yield return new WaitForSeconds (Random.Range (0f, launchOffset));

		particleArray [index].color = particleColor;
		particleArray [index].size = particleSize;


		bool settled = false;
		Vector3 slerpTarget = Vector3.zero;
		Vector3 settledPosition = Vector3.zero;

		//
		//	STEP 1 - XYZ magnetic.
		//
		while (sphereTimer <= upwardLife) {
			
			previousPosition = particleArray [index].position;
			// progress is taken before the time step, so the first frame uses 0 and progress never
			// exceeds 1.
			progress = sphereTimer / upwardLife;
			sphereTimer += Time.deltaTime;
			
			float sineValue = Mathf.Sin (progress * angularFrequency);
			
			offset = new Vector3 (sineValue * dirX, sineValue * dirY, sineValue * dirZ);

			offset = Vector3.Lerp (offset, Vector3.zero, progress);
			
			// Mathf.Lerp clamps its t, so the wobble scale reaches 1 at two thirds of the life and
			// stays there.
			amplitude2 = Mathf.Lerp (upwardAmplitude, 1.0f, progress * 1.5f);
			
			if (progress < 0.8f) {
				particleArray [index].position = Vector3.Slerp (upPosition + offset * amplitude2, apex, progress);
			} else {
				// Position is captured once at the 0.8 mark, so the final stretch blends from a
				// fixed point.
				if (!settled) {
					settled = true;
					settledPosition = particleArray [index].position;
				}
				if (isPickedUp) {
					slerpTarget = Vector3.Slerp (apex + offset * amplitude2, robotRB.worldCenterOfMass, progress - 0.8f);
				} else {
					slerpTarget = Vector3.Slerp (apex + offset * amplitude2, dropOffPoint, progress - 0.8f);
				}
				// t runs only from 0 to about 0.2 here, so the particle covers just part of the
				// way; the swirl continues from this position.
				particleArray [index].position = Vector3.Slerp (settledPosition, slerpTarget, progress - 0.8f);
			}
			
			// Velocity is derived from this frame's position change scaled by velocityScale;
			// positions are overwritten every frame, so it does not drive the path.
			velocityDelta = previousPosition - particleArray [index].position;
			particleArray [index].velocity = velocityDelta * velocityScale;
			yield return null;
		}

		StartCoroutine (InitializeSwirlEnergy (index, particleArray [index].position));
	}
	
	/// <summary>
	/// Swirl phase: over particleLife the particle lerps from spawnPosition to a wobbling target,
	/// fading and shrinking if enabled. Afterwards it orbits if still picked up; otherwise it
	/// expires.
	/// </summary>
	IEnumerator InitializeSwirlEnergy (int startIndex, Vector3 spawnPosition)
	{
		int dirX = (Random.Range (0, 2) != 0) ? -1 : 1;
		int dirY = (Random.Range (0, 2) != 0) ? -1 : 1;
		int dirZ = (Random.Range (0, 2) != 0) ? -1 : 1;

		Vector3 offset = Vector3.zero;
		float angularFrequency = Mathf.PI * waves;

		Vector3 previousPosition = Vector3.zero;
		Vector3 velocityDelta = Vector3.zero;
		float amplitude3 = amplitude;

		float elapsed = 0f;
		float progress = 0f;

		Color color = particleColor;
		color.a = 0f;
		float endSize = particleSize * 0.25f;

		particleArray [startIndex].color = particleColor;
		Vector3 target = Vector3.zero;

		while (elapsed <= particleLife) {

			previousPosition = particleArray [startIndex].position;
			progress = elapsed / particleLife;
			elapsed += Time.deltaTime;

			float sineValue = Mathf.Sin (progress * angularFrequency);

			offset = new Vector3 (sineValue * dirX, sineValue * dirY, sineValue * dirZ);
			offset = Vector3.Lerp (offset, Vector3.zero, progress);

			amplitude3 = Mathf.Lerp (amplitude, 1.0f, progress * 1.5f);

			// The target is chosen every frame, so toggling IsPickedUp mid-swirl redirects the
			// particle.
			if (isPickedUp) {
				target = robotRB.worldCenterOfMass;
			} else {
				target = dropOffPoint;
			}

			particleArray [startIndex].position = Vector3.Lerp (spawnPosition, target + offset * amplitude3, progress);

			velocityDelta = previousPosition - particleArray [startIndex].position;
			particleArray [startIndex].velocity = velocityDelta * velocityScale;

			if (fadeOut) {
				// Color.Lerp clamps t, so progress * 4 completes the fade-in by progress 0.25 even
				// if fadeInOut.x is larger.
				if (progress < fadeInOut.x) {
					particleArray [startIndex].color = Color.Lerp (color, particleColor, progress * 4f);
				} else if (progress > fadeInOut.y) {
					particleArray [startIndex].color = Color.Lerp (particleColor, color, Mathf.InverseLerp (fadeInOut.y, 1f, progress));
				}
			}

			if (resize) {
				particleArray [startIndex].size = Mathf.Lerp (particleSize, endSize, progress);
			}

			yield return null;
		}

		if (isPickedUp) {
			StartCoroutine (InitializeOrbitEnergy (startIndex));
		} else {
			// A negative lifetime marks the particle dead when Update next passes the array to
			// SetParticles; this particle's coroutine chain ends here.
			particleArray [startIndex].lifetime = -1f;
		}
	}
}
