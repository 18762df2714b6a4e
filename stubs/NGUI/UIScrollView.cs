/* Stand-in for NGUI's UIScrollView: keeps the directions its content may move in. There are no
   content bounds or scroll bars, so UpdatePosition and UpdateScrollbars have nothing to align. */
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted
    }

    public Movement movement = Movement.Horizontal;

    public bool canMoveHorizontally
    {
        get
        {
            return movement == Movement.Horizontal || movement == Movement.Unrestricted;
        }
    }

    public bool canMoveVertically
    {
        get
        {
            return movement == Movement.Vertical || movement == Movement.Unrestricted;
        }
    }

    public void UpdatePosition()
    {
    }

    public void UpdateScrollbars()
    {
    }
}
