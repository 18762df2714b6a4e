/*
 * Gives a cube model a semi-transparent preview look and lets it be tinted red on demand. Start
 * collects every material on child renderers, switches each one to the ghost shader, lowers its
 * alpha, and then saves its colours. SetRedness walks the same materials in the same order and
 * uses a running index into the saved colours, so each material gets back its own saved colour,
 * either as saved or reddened. The shader must be set through SetGhostCubeShader before Start
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Mothership
{
	public class GhostCubeColorUpdater : MonoBehaviour
	{
		/// <summary>
		/// Each key is a material and each value is the shader it had before the swap; keying by
		/// material means a material met twice is only handled once.
		/// </summary>
		Dictionary<Material, Shader> AlphaMaterials = new Dictionary<Material, Shader>();
		/// <summary>
		/// Holds one entry per _TintColor and one per _Color property, in the dictionary's key
		/// order; SetRedness reads it back in that same order.
		/// </summary>
		private List<Color> colors;

		internal Shader GetGhostCubeShader()
		{
			return ghostCubeShader;
		}

		internal void SetGhostCubeShader(Shader shader)
		{
			ghostCubeShader = shader;
		}
		
		void Start()
		{
			// Make sure renderers are using our shader
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			foreach (var aRenderer in renderers)
			{
				for (int i = 0; i < aRenderer.materials.Length; i++)
				{
					AlphaMaterials[aRenderer.materials[i]] = aRenderer.materials[i].shader;
				}
			}

			foreach(Material aMaterial in AlphaMaterials.Keys)
			{
				aMaterial.shader = ghostCubeShader;
			}

			// Transparency is applied before the colours are saved, so the saved colours already
			// carry alpha 0.4 for tint and 0.2 for color, and SetRedness restores these faded
			// values.
			SetTransparent();
			StoreOriginalColors();
		}

		void Update()
		{
		}

		void OnDestroy()
		{
			foreach (Material aMaterial in AlphaMaterials.Keys)
			{
				Destroy(aMaterial);
			}
		}

		void StoreOriginalColors()
		{
			colors = new List<Color>();

			MeshFilter[] meshFilters = transform.GetComponentsInChildren<MeshFilter>();
			if (meshFilters != null)
			{
				foreach (var aMaterial in AlphaMaterials.Keys)
				{
					if (aMaterial.HasProperty("_TintColor"))
					{
						Color newColor = aMaterial.GetColor("_TintColor");
						colors.Add(newColor);
					}
					// A material with both properties adds two entries, tint first; SetRedness
					// must test the properties in this same order or the index goes out of step.
					if (aMaterial.HasProperty("_Color"))
					{
						Color newColor = aMaterial.GetColor("_Color");
						colors.Add(newColor);
					}
				}
			}
		}

		void SetTransparent()
		{
			MeshFilter[] meshFilters = transform.GetComponentsInChildren<MeshFilter>();
			if (meshFilters != null)
			{
				float alpha = 0.4f;


				foreach (var aMaterial in AlphaMaterials.Keys)
				{
					if (aMaterial.HasProperty("_TintColor"))
					{
						Color dupe = aMaterial.GetColor("_TintColor");
						dupe.a = alpha;
						aMaterial.SetColor("_TintColor", dupe);
					}
					if (aMaterial.HasProperty("_Color"))
					{
						Color dupe = aMaterial.GetColor("_Color");
						// _Color gets half the alpha: 0.4 * 0.5 = 0.2.
						dupe.a = alpha * 0.5f;
						aMaterial.SetColor("_Color", dupe);
					}
				}

			}
		}

		internal void SetRedness(bool red)
		{
			MeshFilter[] meshFilters = transform.GetComponentsInChildren<MeshFilter>();
			if (meshFilters != null)
			{
				// Start must have run so colors is filled; i goes up once per matched property,
				// exactly as in StoreOriginalColors.
				int i = 0;
				foreach(var aMaterial in AlphaMaterials.Keys)
				{
					if (aMaterial.HasProperty("_TintColor"))
					{
						Color col = colors[i++];
						// Each call starts from the saved colour, so red=false undoes an earlier
						// tint; for example (0.5, 0.6, 0.6) becomes (1, 0.18, 0.18), and alpha is
						// left as it is.
						if (red)
						{
							// Increase red
							col.r = Mathf.Clamp(col.r * 3, 0f, 1f);
							col.g *= 0.3f;
							col.b *= 0.3f;
						}

						aMaterial.SetColor("_TintColor", col);
					}
					if (aMaterial.HasProperty("_Color"))
					{
						Color col = colors[i++];
						if (red)
						{
							// Increase red
							col.r = Mathf.Clamp(col.r * 3, 0f, 1f);
							col.g *= 0.3f;
							col.b *= 0.3f;
						}
						aMaterial.SetColor("_Color", col);
					}
				}
			}
		}

		private Shader ghostCubeShader;
	}
}
