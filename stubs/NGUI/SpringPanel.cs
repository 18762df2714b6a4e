/* Stand-in for NGUI's SpringPanel: springs a panel's local position towards a target over the
   following frames, moving the panel's clip offset the other way so the clipped area stays put.
   It stops once it has arrived. */
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    UIPanel mPanel;

    void Start()
    {
        mPanel = GetComponent<UIPanel>();
    }

    void Update()
    {
        float delta = Time.unscaledDeltaTime;
        Transform trans = transform;
        Vector3 before = trans.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * delta));

        if ((after - target).sqrMagnitude < 0.0001f)
        {
            after = target;
            enabled = false;
        }
        trans.localPosition = after;

        if (mPanel == null)
        {
            mPanel = GetComponent<UIPanel>();
        }
        if (mPanel != null)
        {
            Vector3 offset = after - before;
            Vector2 clip = mPanel.clipOffset;
            clip.x -= offset.x;
            clip.y -= offset.y;
            mPanel.clipOffset = clip;
        }
    }

    /// <summary>
    /// Starts (or retargets) the spring on the panel's object.
    /// </summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
        {
            sp = go.AddComponent<SpringPanel>();
        }
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }
}
