/*
 * Draws random lightning between crystals with a LineRenderer, and once chargeCoreChance is raised
 * to 100 it spawns one megaCore instance at coreSpawnLocation. The crystal list must first be
 * built by setting updateCrystals. autoLoop then starts the randomSparks coroutine once, guarded
 * by done. The spawned core's controller receives this component as McSpawnEffect. DoneCharging
 * stops the arcs, and ResetCrystals destroys the core, restores the 15 percent chance and clears
 * done so an enabled autoLoop restarts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProtoniumCoreSpawnEffect : MonoBehaviour
{
	[Range(3, 30)] public	int					detail = 9;
	[Range(0f, 1f)]	public	float				amplitude = 0.658f;
	[Range(0f, 3f)]	public	float				staticDelay = 1.84f;
	/// <summary>
	/// Percent chance per arc of striking the spawn point instead of another crystal; at exactly
	/// 100 every arc hits it and the core is spawned.
	/// </summary>
	[Range(0, 100)]	public	int					chargeCoreChance = 15;

							bool				done = false;

	public					Transform 			coreSpawnLocation;

	public					GameObject			megaCore;

	public					Transform[]			crystalLocations;
	public	List<Transform>						crystalTransforms;

	public					bool				autoLoop = false;

	public					ParticleSystem		hitCore;
	public					ParticleSystem[]	crystalSparks;

	private					GameObject			tempcore;

	public					bool				updateCrystals;
	public	List<Material>						crystalMaterials;

	public					GameObject			crystals = null;
	public		LineRenderer					electricity;

	public					float				crystalGlow = 0.2f;

	void Update()
	{
		//
		//	test code
		if (updateCrystals) {
			updateCrystals = false;
			
			crystalMaterials = new List<Material>();
			crystalTransforms = new List<Transform>();

			// GetComponentsInChildren also returns the crystals object's own Transform first,
			// which is why index 0 is skipped.
			crystalLocations = crystals.GetComponentsInChildren<Transform> ();
			for (int i = 0; i < crystalLocations.Length; i++) {
				if (i > 0) {
					crystalTransforms.Add (crystalLocations [i]);
					
					// Every child transform needs a renderer here.
					crystalMaterials.Add (crystalLocations [i].renderer.sharedMaterial);
				}
			}
		}

		if (autoLoop) {
			if(!done){
				done = true;
				if(tempcore != null){
					Destroy (tempcore);
				}
				StopAllCoroutines ();
				StartCoroutine (randomSparks ());
			}
		}
	}

	#region Randomize Lightning Sequence
	void randomizeLightening ()
	{
		// Integer Random.Range excludes its upper bound, so the line gets between 3 and detail
		// minus 1 vertices.
		int totalDetail = Random.Range (3, detail);
		electricity.SetVertexCount (totalDetail);
		
		Vector3 startVertex = crystalTransforms [Random.Range (0, crystalTransforms.Count)].position;
		
		for (int j = 0; j < totalDetail; j++) {
			if (j == 0) {
				electricity.SetPosition (j, startVertex);
			} else if (j == (totalDetail - 1)) {
				electricity.SetPosition (j, coreSpawnLocation.position);
			} else {
				// Interior vertices sit j/totalDetail of the way along and are jittered by up to
				// amplitude on each axis; with 5 vertices, vertex 2 starts 40 percent along.
				Vector3 lerpPosition = Vector3.Lerp (startVertex, coreSpawnLocation.position, 1f / (totalDetail) * j);
				lerpPosition = lerpPosition + new Vector3 (Random.Range (-amplitude, amplitude), Random.Range (-amplitude, amplitude), Random.Range (-amplitude, amplitude));
				electricity.SetPosition (j, lerpPosition);
			}
		}
	}
	#endregion

	#region Charge/Shock Sequence Logic
	/// <summary>
	/// Loops while done stays true. Each pass picks a start crystal and aims at another crystal, or
	/// at the spawn point with chargeCoreChance percent odds. It flickers the arc for 0.1 to 0.35
	/// seconds, hides it, then waits.
	/// </summary>
	IEnumerator randomSparks ()
	{
		bool hasSpawnedCore = false;

		while (done) {
			int totalDetail = Random.Range (3, detail);
			electricity.renderer.enabled = true;
			electricity.SetVertexCount (totalDetail);
			int randomIndex = Random.Range (0, crystalTransforms.Count);
			List<int> skipIndex = new List<int> ();

			// skipIndex holds every crystal except the start, so an arc never ends where it began;
			// this needs at least two crystals.
			for (int loopIndex = 0; loopIndex < crystalTransforms.Count; loopIndex++) {
				if (loopIndex != randomIndex) {
					skipIndex.Add (loopIndex);
				}
			}

			int targetIndex = skipIndex [Random.Range (0, skipIndex.Count)];
			Vector3 startPoint = crystalTransforms [randomIndex].position;
			Vector3 endPosition = Vector3.zero;
			
			int chargeChance = Random.Range (0, 100);
			if (chargeChance < chargeCoreChance) {
				endPosition = coreSpawnLocation.position;
				hitCore.Play ();
			} else {
				endPosition = crystalTransforms [targetIndex].position;
			}

			// crystalSparks needs at least two entries: the first marks the start of the arc, the
			// second its end.
			crystalSparks [0].transform.position = startPoint;
			crystalSparks [1].transform.position = endPosition;
			foreach (ParticleSystem spark in crystalSparks) {
				spark.Play ();
			}
			
			// hasSpawnedCore is local to this coroutine run, so each run spawns at most one core.
			if (chargeCoreChance == 100) {
				if (!hasSpawnedCore) {
					hasSpawnedCore = true;
					
					tempcore = Instantiate (megaCore, coreSpawnLocation.position, Quaternion.identity);
					tempcore.transform.localScale.Set (0f, 0f, 0f);

					ProtoniumCoreController controller = tempcore.GetComponent<ProtoniumCoreController> ();
					controller.McSpawnEffect = this;
					tempcore.SetActive (true);
				}
				
				
			}
			
			float elapsed = 0f;
			float step = Random.Range (0.1f, 0.35f);
			while (elapsed < step) {
				for (int segmentIndex = 0; segmentIndex < totalDetail; segmentIndex++) {
					if (segmentIndex == 0) {
						electricity.SetPosition (segmentIndex, startPoint);
					} else if (segmentIndex == (totalDetail - 1)) {
						electricity.SetPosition (segmentIndex, endPosition);
					} else {
						Vector3 midPoint = Vector3.Lerp (startPoint, endPosition, 1f / (totalDetail) * segmentIndex);
						// Here the vertical jitter only goes upward, unlike in
						// randomizeLightening.
						midPoint = midPoint + new Vector3 (Random.Range (-amplitude, amplitude), Random.Range (0f, amplitude), Random.Range (-amplitude, amplitude));
						electricity.SetPosition (segmentIndex, midPoint);
					}
				}

				elapsed += Time.deltaTime;
				yield return null;
			}

			electricity.renderer.enabled = false;
			// With the default staticDelay of 1.84, the pause lasts between 0.92 and 2.76 seconds.
			yield return new WaitForSeconds (Random.Range (staticDelay * 0.5f, staticDelay * 1.5f));
		}
	}
	#endregion

	public void DoneCharging ()
	{
		StopAllCoroutines ();
		electricity.renderer.enabled = false;
	}

	public void ResetCrystals ()
	{
		if (tempcore != null) {
			Destroy (tempcore);
		}
		// 15 matches the field's initial value, so no core spawns until the chance is raised to
		// 100 again.
		chargeCoreChance = 15;
		done = false;
		electricity.renderer.enabled = true;
	}
}
