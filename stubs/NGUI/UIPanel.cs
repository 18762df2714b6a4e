/* Stand-in for NGUI's UIPanel: keeps its alpha, clipping mode, clip region and clip offset. The
   final clip region is the base region moved by the offset; an unclipped panel covers the screen
   around its origin. Nothing is drawn, so Refresh has nothing to rebuild. */
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipOffset;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public UIDrawCall.Clipping clipping
    {
        get { return mClipping; }
        set { mClipping = value; }
    }

    /// <summary>
    /// Centre x, centre y, width and height of the clipped area before the offset.
    /// </summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    public Vector4 finalClipRegion
    {
        get
        {
            if (mClipping == UIDrawCall.Clipping.None)
            {
                return new Vector4(0f, 0f, Screen.width, Screen.height);
            }
            return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            Vector4 region = finalClipRegion;
            float halfWidth = region.z * 0.5f;
            float halfHeight = region.w * 0.5f;
            return CornersOf(region.x - halfWidth, region.y - halfHeight, region.x + halfWidth, region.y + halfHeight);
        }
    }

    /// <summary>
    /// Whether a world position lies inside the clipped area of a panel that can be seen.
    /// </summary>
    public bool IsVisible(Vector3 worldPos)
    {
        if (mAlpha < 0.001f)
        {
            return false;
        }
        if (mClipping == UIDrawCall.Clipping.None || mClipping == UIDrawCall.Clipping.ConstrainButDontClip)
        {
            return true;
        }
        Vector3[] corners = worldCorners;
        return worldPos.x >= corners[0].x && worldPos.x <= corners[2].x
            && worldPos.y >= corners[0].y && worldPos.y <= corners[2].y;
    }

    public void Refresh()
    {
    }
}
