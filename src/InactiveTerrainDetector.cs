/*
 * Watches this object's height and reports once when it falls below y = -100. The report describes
 * the first TerrainCollider found, with its active, enabled and trigger flags and its name, or
 * says that none exists. hasReported makes this a one-shot per instance.
 */
using System;
using Utility;
using UnityEngine;

public class InactiveTerrainDetector : MonoBehaviour
{
	private Transform cachedTransform;

	private bool hasReported;

	private void Start()
	{
		cachedTransform = GetComponent<Transform>();
	}

	private void Update()
	{
		if (!(cachedTransform != null) || hasReported)
		{
			return;
		}
		if (cachedTransform.position.y < -100f)
		{
			TerrainCollider terrainCollider = UnityEngine.Object.FindObjectOfType<TerrainCollider>();
			if (terrainCollider != null)
			{
				bool activeSelf = terrainCollider.gameObject.activeSelf;
				bool enabled = terrainCollider.enabled;
				bool isTrigger = terrainCollider.isTrigger;
				string message = string.Format(StringResolver.ResolveString(85296479), activeSelf, enabled, isTrigger, terrainCollider.name);
				Report(message);
			}
			else
			{
				Report(StringResolver.ResolveString(85296437));
			}
			hasReported = true;
		}
	}

	private void Report(string message)
	{
		Utility.Console.Log(message);
		// LogException reports through Unity's exception path without throwing, so Update keeps
		// running.
		UnityEngine.Debug.LogException(new Exception(message));
	}
}
