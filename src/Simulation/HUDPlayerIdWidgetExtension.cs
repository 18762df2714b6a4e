/*
 * Abstract behaviour whose subclasses must apply a new alpha through UpdateAlpha.
 */
namespace Simulation
{
	using UnityEngine;

	public abstract class HUDPlayerIdWidgetExtension : MonoBehaviour
	{
		public abstract void UpdateAlpha(float newAlpha);
	}
}
