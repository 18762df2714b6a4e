/*
 * Plays a level-up particle burst. LevelUp starts the first child effect and builds the surface
 * points of a 5×5×5 grid. It then sets a number of particles on a small patch of the ground plane
 * and starts one coroutine per particle. Each coroutine waits a random delay, then lifts its
 * particle upward along a sine wobble that shrinks over time, and can also resize it and fade it
 * in and out. Update pushes the shared particle array to the particle system every frame and turns
 * the object off once every coroutine has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelUpEffect : MonoBehaviour
{
	public ParticleSystem levelUpParticle;
	/// <summary>
	/// Only the first element is played, so the array needs at least one entry.
	/// </summary>
	public ParticleSystem[] levelUpEffects;
	public float overallDelay = 0.2f;
	/// <summary>
	/// Size of the particle array, and also the number of coroutines started on each LevelUp.
	/// </summary>
	public int particleCount = 12;
	public bool autoDestruct = true;
    public Vector2 fadeInOut = new Vector2(0.25f, 0.3f);
	public bool resize;
	public bool fadeOut;
	public bool keepUpright = true;
	public float particleLife = 2f;
	public float particleSize = 0.5f;
	public Color particleColor;
	public float velocityScale = 2f;
	[Range(1f,100f)]
	public float amplitude = 11.4f;
	[Range(1f,10f)]
	public int waves = 3;
	/// <summary>
	/// Divides the spawn spread: with the box size of 5 and the default 3, particles start within 0
	/// to about 1.67 on X and Z.
	/// </summary>
	public int packStart = 3;
	[Range(0f,1f)]
	public float packEnd = 1f;
	public float endHeight = 40f;
	public float particleTimingOffset = 0.5f;
	/// <summary>
	/// Counts coroutines that have not finished; Update deactivates the object when it reaches
	/// zero.
	/// </summary>
	private int aliveParticles;
	private ParticleSystem.Particle[] particles;
	private List<Vector3> tunnelTargetPoints = new List<Vector3>();

	private Vector3 boundingBox = new Vector3(5f, 5f, 5f);

	private void Update()
	{
		// Needs LevelUp to have run first, since the particle array is only created there.
		this.levelUpParticle.SetParticles(this.particles, this.particles.Length);
		if (this.aliveParticles == 0)
		{
		    this.gameObject.SetActive(false);
		}
		if (keepUpright)
		{
			// Forces a world rotation of zero every frame, so the effect stays upright whatever
			// its parent does.
			this.transform.rotation = Quaternion.Euler(Vector3.zero);
		}
	}

	public void LevelUp()
	{
		initAnimation();
	}

	private void initAnimation()
	{
        levelUpEffects[0].Play();
		this.tunnelTargetPoints = new List<Vector3>();
		// Stops the coroutines of an earlier run, so they cannot keep moving particles or lower
		// the new alive count.
		this.StopAllCoroutines();
		this.particles = new ParticleSystem.Particle[this.particleCount];
		this.aliveParticles = this.particles.Length;
		// Keeps only grid cells on the outer faces. With a box of 5 that is 125 minus the 27 inner
		// cells, which gives 98 points.
		for (int i = 0; i < this.boundingBox.x; i++)
		{
			for (int j = 0; j < this.boundingBox.y; j++)
			{
				for (int k = 0; k < this.boundingBox.z; k++)
				{
					if (i == 0 || j == 0 || k == 0 || i == this.boundingBox.x - 1f || j == this.boundingBox.y - 1f || k == this.boundingBox.z - 1f)
					{
						this.tunnelTargetPoints.Add(new Vector3((float)i, (float)j, (float)k));
					}
				}
			}
		}
		this.InitializeIfNeeded();
	}

    private void InitializeIfNeeded()
	{
		for (int i = 0; i < this.particles.Length; i++)
		{
			this.particles[i].position = new Vector3(UnityEngine.Random.Range(0f, this.boundingBox.x) / (float)this.packStart, 0f, UnityEngine.Random.Range(0f, this.boundingBox.y) / (float)this.packStart);
			this.particles[i].color = Color.clear;
			this.particles[i].size = this.particleSize;
			Vector3 position = Vector3.zero;
			// Each chosen point is removed, so no two particles get the same one. If the list is
			// empty, the target stays at zero.
			int num = UnityEngine.Random.Range(0, this.tunnelTargetPoints.Count - 1);
			if (num <= this.tunnelTargetPoints.Count - 1)
			{
				position = this.tunnelTargetPoints[num];
			    this.tunnelTargetPoints.RemoveAt(num);
			}
			base.StartCoroutine(this.AnimateParticleIntoTunnel(i, position));
		}
	}

    private IEnumerator AnimateParticleIntoTunnel(int id, Vector3 target)
	{
		float startLerpTime = 0f;
        Vector3 start = particles[id].position;
        // With the defaults the end point is (0, 45, 0), scaled down by packEnd.
        Vector3 end = Vector3.up * (endHeight + this.boundingBox.y);
		end *= packEnd;
		Vector3 direction = Vector3.zero;
		int spinDirX;
        // A random sign per axis, so particles wobble in different directions.
        if (UnityEngine.Random.Range(0, 2) != 0)
            spinDirX = -1;
        else
            spinDirX = 1;
            
        int spinDirY;
        if (UnityEngine.Random.Range(0, 2) != 0)
            spinDirY = -1;
        else
            spinDirY = 1;


        // Over the particle's life the sine runs through `waves` half-cycles, which is three with
        // the default.
        float limitAngle = 3.1415927f * this.waves;
		// Starts are spread between overallDelay and overallDelay plus particleTimingOffset, which
		// is 0.2 to 0.7 seconds by default.
		yield return new WaitForSeconds(UnityEngine.Random.Range(0f, this.particleTimingOffset) + this.overallDelay);
		Vector3 currentPosition = Vector3.zero;
		Vector3 velocity = Vector3.zero;
		float amplitude = this.amplitude;
		float time = 0f;
        Color startColor = particleColor;
        startColor.a = 0f;
        float newSize = particleSize * 0.25f;
		while (startLerpTime <= this.particleLife)
		{
			time = startLerpTime / this.particleLife;
			currentPosition = this.particles[id].position;
			startLerpTime += Time.deltaTime;
            direction = new Vector3(Mathf.Sin(time * limitAngle) * spinDirX, 0f, Mathf.Sin(time * limitAngle) * spinDirY);
			// The wobble shrinks linearly to nothing at the end of the particle's life.
			direction = Vector3.Lerp(direction, Vector3.zero, time);
            // Because Lerp clamps its factor, the amplitude reaches 1 at two-thirds of the life
            // and stays there.
            amplitude = Mathf.Lerp(this.amplitude, 1f, time * 1.5f);
            this.particles[id].position = Vector3.Lerp(start, end + direction * amplitude, time);
			if (this.resize)
			{
                this.particles[id].size = Mathf.Lerp(this.particleSize, newSize, time);
			}
			// Old position minus new position, which is the reverse of this frame's movement, then
			// scaled by velocityScale.
			velocity = currentPosition - this.particles[id].position;
			this.particles[id].velocity = velocity * this.velocityScale;
			if (this.fadeOut)
			{
				// Fades in over the first quarter of the life. It then fades out, since (time -
				// 0.25) * 4 reaches 1 at half the life, so the particle is fully transparent from
				// there on.
				if (time < 0.25f)
				{
				    this.particles[id].color = Color.Lerp(startColor, particleColor, time * 4f);
				}
				else if (time > 0.25f)
				{
					this.particles[id].color = Color.Lerp(particleColor, startColor, (time - 0.25f) * 4f);
				}
			}
			yield return null;
		}

		if (this.autoDestruct)
		{
            // A non-positive remaining lifetime makes the particle system drop the particle on the
            // next SetParticles.
            this.particles[id].lifetime = -1f;
		}
		// The count drops whether or not the particle was removed, so the object still turns off.
		this.aliveParticles--;
	}
}
