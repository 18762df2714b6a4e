/*
 * Reads the active quality level and applies the matching ImageFXQSetting entry to the camera this
 * component sits on. That covers per-layer cull distances, the SSAO, antialiasing, bloom and
 * damage-overlay components, and the rendering path of every non-UI camera. It runs once on
 * enable, then again from OnPostRender whenever the quality level differs from the one last
 * applied, so a runtime quality change takes effect after the next rendered frame.
 * qualityLevelSettings needs an entry for every quality level index, or the lookup throws.
 */
using System;
using UnityEngine;

public sealed class ImageEffectsQualitySetter : MonoBehaviour
{
	/// <summary>
	/// Level last applied; OnPostRender compares it with the live level to detect a change.
	/// </summary>
	private int currentQualityLevel;

	public ImageFXQSetting[] qualityLevelSettings;

	private void OnEnable()
	{
		ApplyQualitySettings();
	}

	private void OnPostRender()
	{
		if (currentQualityLevel == QualitySettings.GetQualityLevel())
		{
			return;
		}
		ApplyQualitySettings();
	}

	private void ApplyQualitySettings()
	{
		currentQualityLevel = QualitySettings.GetQualityLevel();
		Camera component = GetComponent<Camera>();
		// Unity wants one entry per layer, 32 in all, and a zero entry means the far clip plane,
		// so every layer starts at 270 instead.
		float[] array = new float[32];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = 270f;
		}
		array[Layers.LayerIndex13] = 650f;
		array[Layers.LayerIndex20] = 650f;
		// These layers override the 270 default; e.g. with TerrainCullingDistance 650 and
		// CullingDistance 100, the two terrain layers draw to 650 and the three others to 100.
		array[Layers.LayerIndex14] = qualityLevelSettings[currentQualityLevel].TerrainCullingDistance;
		array[Layers.LayerIndex12] = qualityLevelSettings[currentQualityLevel].TerrainCullingDistance;
		array[Layers.LayerIndex03] = qualityLevelSettings[currentQualityLevel].CullingDistance;
		array[Layers.LayerIndex01] = qualityLevelSettings[currentQualityLevel].CullingDistance;
		array[Layers.LayerIndex05] = qualityLevelSettings[currentQualityLevel].CullingDistance;
		component.layerCullDistances = array;
		// Spherical culling measures distance from the camera position rather than the view plane,
		// so rotating the camera does not change which objects are culled.
		component.layerCullSpherical = true;
		SSAOEffect_DepthCutoff component2 = GetComponent<SSAOEffect_DepthCutoff>();
		if (component2 != null)
		{
			if (!qualityLevelSettings[currentQualityLevel].SSAOOn)
			{
				Utility.Console.LogWarning(StringResolver.ResolveString(85297739));
				component2.enabled = false;
			}
			else
			{
				Utility.Console.LogWarning(StringResolver.ResolveString(85297791));
				component2.enabled = true;
			}
		}
		AntialiasingAsPostEffect component3 = GetComponent<AntialiasingAsPostEffect>();
		if (component3 != null)
		{
			if (!qualityLevelSettings[currentQualityLevel].AA)
			{
				Utility.Console.LogWarning(StringResolver.ResolveString(85297762));
				component3.enabled = false;
			}
			else
			{
				Utility.Console.LogWarning(StringResolver.ResolveString(85297722));
				component3.enabled = true;
			}
		}
		GlobalFog component4 = GetComponent<GlobalFog>();
		if (component4 != null)
		{
			// GlobalFog is always destroyed whatever the setting. Destroy only completes at the
			// end of the frame, so the local is nulled to make the depth check below treat fog as
			// absent.
			UnityEngine.Object.Destroy(component4);
			component4 = null;
		}
		if (!qualityLevelSettings[currentQualityLevel].DeferredShading)
		{
			Utility.Console.LogWarning(StringResolver.ResolveString(85297885));
			// The rendering path is set on every camera in the scene except those carrying an NGUI
			// UICamera, not only on this one.
			Camera[] allCameras = Camera.allCameras;
			foreach (Camera camera in allCameras)
			{
				if (camera.GetComponent<UICamera>() == null)
				{
					camera.renderingPath = RenderingPath.Forward;
				}
			}
		}
		else
		{
			Camera[] allCameras2 = Camera.allCameras;
			foreach (Camera camera2 in allCameras2)
			{
				if (camera2.GetComponent<UICamera>() == null)
				{
					camera2.renderingPath = RenderingPath.DeferredLighting;
				}
			}
		}
		// The depth texture is turned off only when antialiasing, SSAO and fog are each missing or
		// disabled; fog is always null by now, so this rests on the other two.
		if (component3 == null || !component3.enabled)
		{
			if (component2 == null || !component2.enabled)
			{
				if (component4 == null || !component4.enabled)
				{
					component.depthTextureMode = DepthTextureMode.None;
				}
			}
		}
		BloomAndLensFlares component5 = GetComponent<BloomAndLensFlares>();
		if (component5 != null)
		{
			// A BloomAndFlares value other than the three handled modes leaves the bloom component
			// as it was.
			if (qualityLevelSettings[currentQualityLevel].BloomAndFlares == BloomAndFlaresModes.Off)
			{
				Utility.Console.LogWarning(StringResolver.ResolveString(85297861));
				component5.enabled = false;
			}
			else if (qualityLevelSettings[currentQualityLevel].BloomAndFlares == BloomAndFlaresModes.HDROff)
			{
				Utility.Console.LogWarning(StringResolver.ResolveString(85297895));
				component5.enabled = true;
				component5.hdr = HDRBloomMode.Off;
			}
			else if (qualityLevelSettings[currentQualityLevel].BloomAndFlares == BloomAndFlaresModes.HDROn)
			{
				Utility.Console.LogWarning(StringResolver.ResolveString(85297848));
				component5.enabled = true;
				component5.hdr = HDRBloomMode.On;
			}
		}
		OverlayEffectController component6 = GetComponent<OverlayEffectController>();
		if (component6 != null)
		{
			component6.enabled = qualityLevelSettings[currentQualityLevel].DamageOverlay;
		}
	}
}
