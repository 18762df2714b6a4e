/*
 * Serializable rail-gun crosshair data: big and little variants, each with transparency,
 * moving-sprite and charge parents and charged-cell sprites, plus shared alpha, offset and charge
 * colours.
 */
using UnityEngine;
using System;

[Serializable]
public sealed class RailGunCrosshairInfo
{
    public GameObject bigParent;
    public GameObject littleParent;
    public CrossHairInfo bigInfo;
    public CrossHairInfo littleInfo;

    public float idleAlpha = 0.2f;
    public float activeAlpha = 0.4f;

    public float offsetAtMinAccuracy = 60.0f;

    public Color chargingColour = Color.blue;
    public Color chargedColour = Color.white;

	[Serializable]
	public class CrossHairInfo
	{
		public GameObject[] transparencyParents;
		public GameObject moveableSpritesParent;
		public GameObject chargeParent;
		public UISprite[] chargedCells;
	}
}
