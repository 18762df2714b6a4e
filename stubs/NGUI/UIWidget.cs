/* Stand-in for NGUI's UIWidget: a rectangle centred on its transform that keeps its colour,
   alpha and size; nothing is drawn. */
using UnityEngine;

public class UIWidget : UIRect
{
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = Mathf.Max(value, 2); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = Mathf.Max(value, 2); }
    }

    /// <summary>
    /// The drawn rectangle in local space: left, bottom, right, top.
    /// </summary>
    public Vector4 drawingDimensions
    {
        get
        {
            float halfWidth = mWidth * 0.5f;
            float halfHeight = mHeight * 0.5f;
            return new Vector4(-halfWidth, -halfHeight, halfWidth, halfHeight);
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            float halfWidth = mWidth * 0.5f;
            float halfHeight = mHeight * 0.5f;
            return CornersOf(-halfWidth, -halfHeight, halfWidth, halfHeight);
        }
    }

    /// <summary>
    /// Snaps the local position to whole pixels; with no atlas there is no native size to take.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
        Transform t = transform;
        Vector3 pos = t.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        pos.z = Mathf.Round(pos.z);
        t.localPosition = pos;
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }
}
