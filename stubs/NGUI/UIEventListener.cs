/* Stand-in for NGUI's UIEventListener: put on an object, it passes the UI event messages that
   object receives (OnClick, OnSelect, OnHover...) to the delegates assigned to it. */
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onSubmit;
    public VoidDelegate onClick;
    public VoidDelegate onDoubleClick;
    public BoolDelegate onHover;
    public BoolDelegate onPress;
    public BoolDelegate onSelect;
    public FloatDelegate onScroll;
    public VectorDelegate onDrag;

    void OnSubmit()
    {
        if (onSubmit != null)
        {
            onSubmit(gameObject);
        }
    }

    void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    void OnDoubleClick()
    {
        if (onDoubleClick != null)
        {
            onDoubleClick(gameObject);
        }
    }

    void OnHover(bool isOver)
    {
        if (onHover != null)
        {
            onHover(gameObject, isOver);
        }
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null)
        {
            onPress(gameObject, isPressed);
        }
    }

    void OnSelect(bool selected)
    {
        if (onSelect != null)
        {
            onSelect(gameObject, selected);
        }
    }

    void OnScroll(float delta)
    {
        if (onScroll != null)
        {
            onScroll(gameObject, delta);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (onDrag != null)
        {
            onDrag(gameObject, delta);
        }
    }

    /// <summary>
    /// The listener on the object, added if there is none yet.
    /// </summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }
}
