/*
 * Animates a tracer-like visual in a straight line from origin to end at a given speed, then hides
 * its GameObject one frame after arriving. Fire sets up the path, duration, fade point and trail
 * fraction, then shows the object. Update moves it by elapsed time and keeps it facing the camera
 * by passing the camera direction as LookAt's up vector. It also narrows the tracer beyond
 * maxDistance and grows the trail to projectileLength. Awake needs a main camera and a child
 * Renderer.
 */
using System.Collections;
using UnityEngine;

public class InstantProjectile : MonoBehaviour
{
	private float fireTime;

	private Vector3 origin;

	private Vector3 destination;

	private float lengthFraction;

	private float fadeStartFraction;

	private bool hasFullyExtended;

	private Transform cameraTransform;

	private Renderer projectileRenderer;

	private Transform rendererTransform;

	private Vector3 initialRendererPosition;

	public float projectileLength = 1f;

	private float travelDuration = 0.4f;

	private float initialWidth = 1f;

	private void Awake()
	{
		cameraTransform = UnityEngine.Camera.main.transform;
		projectileRenderer = GetComponentInChildren<Renderer>();
		rendererTransform = projectileRenderer.transform;
		initialRendererPosition = rendererTransform.localPosition;
		initialWidth = base.transform.localScale.x;
	}

	public void Fire(Vector3 origin, Vector3 end, float maxDistance, float speed, string layer)
	{
		Transform transform = base.transform;
		this.origin = origin;
		destination = end;
		transform.position = origin;
		Vector3 worldUp = cameraTransform.position - transform.position;
		transform.LookAt(destination, worldUp);
		float num = Vector3.Distance(origin, end);
		// e.g. a 100 m shot at speed 250 takes 0.4 s.
		travelDuration = num / speed;
		// Fading starts at the path fraction that equals maxDistance; e.g. 100 m with maxDistance
		// 80 fades from 0.8, while shots within maxDistance get 1 and never fade.
		fadeStartFraction = ((!(num > maxDistance)) ? 1 : maxDistance / num);
		// Trail length as a fraction of the path; e.g. 1 m over 100 m is 0.01.
		lengthFraction = projectileLength / num;
		base.gameObject.SetActive(true);
		hasFullyExtended = false;
		fireTime = Time.time;
		UpdateProjectile(transform);
	}

	private void Update()
	{
		Transform transform = base.transform;
		if (transform == null)
		{
			Deactivate();
		}
		else
		{
			UpdateProjectile(transform);
		}
	}

	private void UpdateProjectile(Transform cacheTransform)
	{
		Vector3 worldUp = cameraTransform.position - cacheTransform.position;
		cacheTransform.LookAt(destination, worldUp);
		bool flag = false;
		float num = Time.time - fireTime;
		float num2 = num / travelDuration;
		if (num2 >= 1f)
		{
			num2 = 1f;
			flag = true;
		}
		cacheTransform.position = origin + (destination - origin) * num2;
		// Width falls linearly from full at fadeStartFraction to zero on arrival; e.g. fade start
		// 0.8 and progress 0.9 give half width.
		if (fadeStartFraction < 1f && num2 >= fadeStartFraction)
		{
			SetWidth(cacheTransform, (1f - num2) / (1f - fadeStartFraction));
		}
		else
		{
			SetWidth(cacheTransform, 1f);
		}
		UpdateTrail(num2);
		if (flag)
		{
			Deactivate();
		}
	}

	private void Deactivate()
	{
		// Hiding waits one frame in a coroutine, so the arrived state is drawn once before the
		// object is disabled.
		StartCoroutine(DisableNextFrame());
	}

	private IEnumerator DisableNextFrame()
	{
		yield return null;
		base.gameObject.SetActive(false);
	}

	private void SetWidth(Transform cachedTransform, float widthPercent)
	{
		Vector3 localScale = cachedTransform.localScale;
		// Sign keeps any mirroring already present on the x scale.
		localScale.x = initialWidth * widthPercent * Mathf.Sign(localScale.x);
		cachedTransform.localScale = localScale;
	}

	private void UpdateTrail(float distanceInWorldSpace)
	{
		if (hasFullyExtended)
		{
			return;
		}
		// The argument is path progress from 0 to 1. Dividing it by lengthFraction gives how much
		// of the trail is out; e.g. progress 0.005 with lengthFraction 0.01 is half extended.
		float num = distanceInWorldSpace / lengthFraction;
		if (num >= 1f)
		{
			num = 1f;
			// Once full, trail updates stop until the next Fire clears the flag.
			hasFullyExtended = true;
		}
		// The unextended part shifts the texture offset and moves the renderer by that share of
		// projectileLength along local z; at full extension the renderer is back at its original
		// local position.
		float num2 = 1f - num;
		if (projectileRenderer.material != null)
		{
			projectileRenderer.material.mainTextureOffset = new Vector2(0f, num2);
		}
		Vector3 localPosition = initialRendererPosition;
		localPosition.z += num2 * projectileLength;
		rendererTransform.localPosition = localPosition;
	}
}
