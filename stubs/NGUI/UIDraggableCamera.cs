/* Stand-in for NGUI's UIDraggableCamera: a camera moved by the drag and scroll events that
   UIDragCamera forwards. A drag moves the camera against the drag, scaled per axis; a scroll
   moves it by scrollWheelFactor along the scale while it is not pressed. */
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
    public Vector2 scale = Vector2.one;
    public float scrollWheelFactor;

    bool mPressed;

    public void Press(bool isPressed)
    {
        mPressed = isPressed;
    }

    public void Drag(Vector2 delta)
    {
        Move(-delta.x * scale.x, -delta.y * scale.y);
    }

    public void Scroll(float delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && !mPressed && scrollWheelFactor != 0f)
        {
            Move(-delta * scrollWheelFactor * scale.x, -delta * scrollWheelFactor * scale.y);
        }
    }

    void Move(float x, float y)
    {
        Transform trans = transform;
        Vector3 pos = trans.localPosition;
        pos.x += x;
        pos.y += y;
        trans.localPosition = pos;
    }
}
