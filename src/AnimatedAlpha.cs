/*
 * Copies the alpha field onto the widget and panel on the same object every LateUpdate, in edit
 * mode too, so animating the field fades either one.
 */
using UnityEngine;

/// <summary>
/// Helper script that lets you animate the widget's alpha in the editor.
/// </summary>

[ExecuteInEditMode]
public class AnimatedAlpha : MonoBehaviour
{
	UIWidget mWidget;
	UIPanel mPanel;

	[Range(0f, 1f)] public float alpha = 1f;

	void OnEnable ()
	{
		mWidget = GetComponent<UIWidget>();
		mPanel = GetComponent<UIPanel>();
		// Applied once on enable so the value shows before the first LateUpdate.
		LateUpdate();
	}

	void LateUpdate ()
	{
		// Update the panel's alpha
		if (mWidget != null) mWidget.alpha = alpha;
		if (mPanel != null) mPanel.alpha = alpha;
	}
}
