/*
 * Swaps a part's child renderers between their original materials and a red-tinted copy. Awake
 * builds both material sets for each renderer, so it must run before anything else uses them.
 * Three flags are set through write-only properties, and each setter calls RefreshMaterials.
 * RefreshMaterials switches materials only when the needed highlight differs from the current one.
 * OnEnable calls Reset, which clears the flags and restores the originals.
 */
using System;
using System.Collections.Generic;
using Svelto.Common;
using UnityEngine;

public class CubeColorUpdater : MonoBehaviour
{
	private Renderer[] renderers;

	private bool incompatibleWithMegabot;

	private bool wrongWeaponType;

	private bool highlighted;

	private Dictionary<Renderer, Material[]> originalMaterials = new Dictionary<Renderer, Material[]>();

	private Dictionary<Renderer, Material[]> invalidMaterials = new Dictionary<Renderer, Material[]>();

	private bool valid = true;

	public CubeColorUpdater()
	{
	}

	private void Awake()
	{
		renderers = GetComponentsInChildren<Renderer>();
		// Reused across renderers and cleared after each array is built.
		var list = new List<Material>();
		Renderer[] array = renderers;
		foreach (Renderer renderer in array)
		{
			Material original;
			Material[] sharedMaterials = renderer.sharedMaterials;
			originalMaterials[renderer] = sharedMaterials;
			Material[] sharedMaterials2 = renderer.sharedMaterials;
			foreach (Material material in sharedMaterials2)
			{
				// Only materials with this property are cloned and tinted; the rest are shared as
				// they are.
				if (material.HasProperty(StringResolver.ResolveString(85315076)))
				{
					// A copy, so tinting does not alter the source material.
					original = (UnityEngine.Object.Instantiate(material) as Material);
					original.SetColor(StringResolver.ResolveString(85315126), Color.red);

					list.Add(original);
				}
				else
				{
					list.Add(material);
				}
			}
			invalidMaterials[renderer] = list.ToArray();
			list.Clear();
		}
	}

	private bool ShouldHighlight()
	{
		bool expected = true;
		// Highlight when any of the three conditions holds.
		return !valid || incompatibleWithMegabot || wrongWeaponType == expected;
	}

	private void RefreshMaterials()
	{
		// Flipping only on change avoids reassigning materials for every setter call.
		if (highlighted != ShouldHighlight())
		{
			highlighted = !highlighted;
			Renderer[] array = renderers;
			foreach (Renderer renderer in array)
			{
				Renderer renderer2 = renderer;
				Material[] sharedMaterials;
				if (highlighted)
				{
					sharedMaterials = invalidMaterials[renderer];
				}
				else
				{
					sharedMaterials = originalMaterials[renderer];
				}
				renderer2.materials = sharedMaterials;
			}
		}
	}

	public void Reset()
	{
		valid = true;
		incompatibleWithMegabot = false;
		wrongWeaponType = false;
		// Kept in step with the restored originals so the next refresh compares against the right
		// state.
		highlighted = false;
		Renderer[] array = renderers;
		foreach (Renderer renderer in array)
		{
			renderer.enabled = true;
			for (var i = 0; i < renderer.sharedMaterials.Length; i++)
			{
				renderer.materials = originalMaterials[renderer];
			}
		}
	}

	public bool isIncompatibleWithMegabot
	{
		set
		{
			incompatibleWithMegabot = value;
			RefreshMaterials();
		}
	}

	public bool isWrongWeaponType
	{
		set
		{
			wrongWeaponType = value;
			RefreshMaterials();
		}
	}

	public bool isValid
	{
		set
		{
			valid = value;
			RefreshMaterials();
		}
	}

	private void OnEnable()
	{
		Reset();
	}
}
