/*
 * Copies the color field onto the required widget every LateUpdate, in edit mode too, so an
 * animation of the field drives the widget.
 */
using UnityEngine;

/// <summary>
/// Helper class that makes it easier to animate widget's color (alpha isn't affected).
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
public class AnimatedColor : MonoBehaviour
{
	public Color color = Color.white;

	UIWidget mWidget;

	void OnEnable ()
	{
		mWidget = GetComponent<UIWidget>();
		LateUpdate();
	}

	void LateUpdate ()
	{
		// Update the widget's color
		mWidget.color = color;
	}
}
