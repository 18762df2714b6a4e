/* Stand-in for NGUI's UICenterOnChild: centres a child of a clipped scroll view by springing the
   panel so that the child sits in the middle of the clipped area, along the axes the scroll view
   can move in. */
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;

    public void CenterOn(Transform target)
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (panel == null || target == null)
        {
            return;
        }
        Transform panelTrans = panel.cachedTransform;
        Vector3[] corners = panel.worldCorners;
        Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
        Vector3 cp = panelTrans.InverseTransformPoint(target.position);
        Vector3 cc = panelTrans.InverseTransformPoint(panelCenter);
        Vector3 localOffset = cp - cc;

        UIScrollView scrollView = panel.GetComponent<UIScrollView>();
        if (scrollView != null)
        {
            if (!scrollView.canMoveHorizontally)
            {
                localOffset.x = 0f;
            }
            if (!scrollView.canMoveVertically)
            {
                localOffset.y = 0f;
            }
        }
        localOffset.z = 0f;

        SpringPanel.Begin(panel.cachedGameObject, panelTrans.localPosition - localOffset, springStrength);
    }
}
