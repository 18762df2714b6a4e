/*
 * Per-quality-level options that ImageEffectsQualitySetter picks by quality index; field
 * initialisers give the defaults.
 */
using System;

[Serializable]
public sealed class ImageFXQSetting
{
	public BloomAndFlaresModes BloomAndFlares;

	public bool AA = true;

	public bool SSAOOn = true;

	public bool DeferredShading = true;

	public float CullingDistance = 100f;

	public float TerrainCullingDistance = 650f;

	public bool DamageOverlay = true;
}
