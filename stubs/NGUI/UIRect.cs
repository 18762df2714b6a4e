/* Stand-in for NGUI's UIRect: the common base of widgets and panels, with an alpha, world corners
   and the cached object and transform. */
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public GameObject cachedGameObject
    {
        get { return gameObject; }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    public abstract float alpha { get; set; }

    /// <summary>
    /// Bottom-left, top-left, top-right and bottom-right corners in world space.
    /// </summary>
    public abstract Vector3[] worldCorners { get; }

    /// <summary>
    /// The four corners of the local rectangle x0, y0, x1, y1 taken through the transform.
    /// </summary>
    protected Vector3[] CornersOf(float x0, float y0, float x1, float y1)
    {
        Transform t = transform;
        return new Vector3[]
        {
            t.TransformPoint(new Vector3(x0, y0, 0f)),
            t.TransformPoint(new Vector3(x0, y1, 0f)),
            t.TransformPoint(new Vector3(x1, y1, 0f)),
            t.TransformPoint(new Vector3(x1, y0, 0f))
        };
    }
}
