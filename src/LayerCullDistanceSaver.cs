/*
 * Makes the main camera cull layers LayerIndex03 and LayerIndex05 at its far clip plane, and
 * RestoreCullDistances puts back the distances those layers had when SetCullDistances first ran.
 */
using UnityEngine;
using System.Collections.Generic;
using Svelto.Tasks;
using Svelto.Context;
using Simulation;

internal sealed class LayerCullDistanceSaver
{
	public void SetCullDistances()
	{
		var cam = UnityEngine.Camera.main;
		var cullLayers = cam.layerCullDistances;
		// Only the first call records originals, so later calls never overwrite them with
		// far-plane values; the flag is never cleared.
		if (!hasSavedDistances) {
			savedDistances[Layers.LayerIndex03] = cullLayers[Layers.LayerIndex03];
			savedDistances[Layers.LayerIndex05] = cullLayers[Layers.LayerIndex05];

			hasSavedDistances = true;
		}

		float far = cam.farClipPlane;			
		cullLayers[Layers.LayerIndex03] = far;
		cullLayers[Layers.LayerIndex05] = far;
		// The edited array is assigned back through the property for the camera to apply it.
		cam.layerCullDistances = cullLayers;
	}

	public void RestoreCullDistances()
	{
		if (!hasSavedDistances)
			return;

		var cam = UnityEngine.Camera.main;
		var cullLayers = cam.layerCullDistances;
		cullLayers[Layers.LayerIndex03] = savedDistances[Layers.LayerIndex03];
		cullLayers[Layers.LayerIndex05] = savedDistances[Layers.LayerIndex05];
		cam.layerCullDistances = cullLayers;
	}

	bool hasSavedDistances;

	Dictionary<int, float> savedDistances = new Dictionary<int, float>();
}
