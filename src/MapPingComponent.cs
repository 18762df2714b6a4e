/*
 * A map ping's marker in the world: it shows who placed it, and as the camera moves away it grows
 * by scalingUpPercentage and darkens by decresingColorPercentage for each unit of distance, from
 * the scale and colour it started with.
 */
using UnityEngine;

internal sealed class MapPingComponent : MonoBehaviour, IMapPingView
{
    public UILabel label;
    public UISprite icon;
    public UISprite outline;
    public float scalingUpPercentage;
    public float decresingColorPercentage;

    Vector3 _initialScale;
    Color _initialColor = Color.white;

    void Awake()
    {
        _initialScale = transform.localScale;
        if (icon != null)
        {
            _initialColor = icon.color;
        }
    }

    public Color GetMapPingInitialColor()
    {
        return _initialColor;
    }

    public Vector3 GetMapPingInitialScale()
    {
        return _initialScale;
    }

    public float GetCameraDistance()
    {
        Camera camera = Camera.main;
        return camera != null ? Vector3.Distance(camera.transform.position, transform.position) : 0f;
    }

    public float GetDecresingColorPercentage()
    {
        return decresingColorPercentage;
    }

    public float GetScalingUpPercentage()
    {
        return scalingUpPercentage;
    }

    public void SetMapPingScale(Vector3 scale)
    {
        transform.localScale = scale;
    }

    public void SetMapPingColor(Color color, Color outlineColor)
    {
        if (icon != null)
        {
            icon.color = color;
        }
        if (outline != null)
        {
            outline.color = outlineColor;
        }
    }

    public void SetMapPingLabel(string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }
}
