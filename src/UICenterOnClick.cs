/*
 * On click, centres this item in its scroll view, through a parent UICenterOnChild if one exists,
 * else by springing a clipped parent panel.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Center Scroll View on Click")]
public class UICenterOnClick : MonoBehaviour
{
	private void OnClick()
	{
		UICenterOnChild centerOnChild = NGUITools.FindInParents<UICenterOnChild>(base.gameObject);
		UIPanel panel = NGUITools.FindInParents<UIPanel>(base.gameObject);
		if (centerOnChild != null)
		{
			if (centerOnChild.enabled)
			{
				centerOnChild.CenterOn(base.transform);
			}
		}
		else if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
		{
			UIScrollView component = panel.gameObject.GetComponent<UIScrollView>();
			// The negated item position in panel space is the offset that puts the item at the
			// panel origin; axes the scroll view cannot move keep the panel's current offset.
			Vector3 vector = -panel.cachedTransform.InverseTransformPoint(base.transform.position);
			if (!component.canMoveHorizontally)
			{
				vector.x = panel.cachedTransform.localPosition.x;
			}
			if (!component.canMoveVertically)
			{
				vector.y = panel.cachedTransform.localPosition.y;
			}
			#pragma warning disable 612,618
			SpringPanel.Begin(panel.cachedGameObject, vector, 6f);
			#pragma warning restore 612,618
		}
	}
}
