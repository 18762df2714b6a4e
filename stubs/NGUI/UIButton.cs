/* Stand-in for NGUI's UIButton: a UIButtonColor whose click runs its onClick delegates while it
   is enabled. A button with a collider is enabled through the collider, as in NGUI; without one
   through the component itself. Clicks arrive as the "OnClick" message (UICamera.Notify or
   SendMessage). */
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
    /// <summary>
    /// The button whose onClick delegates are running.
    /// </summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    public override bool isEnabled
    {
        get
        {
            if (!enabled)
            {
                return false;
            }
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            if (isEnabled == value)
            {
                return;
            }
            Collider col = GetComponent<Collider>();
            if (col != null)
            {
                // The collider is shared, so every button on the object changes state with it.
                col.enabled = value;
                UIButton[] buttons = GetComponents<UIButton>();
                for (int i = 0; i < buttons.Length; ++i)
                {
                    buttons[i].SetState(value ? State.Normal : State.Disabled, false);
                }
            }
            else
            {
                enabled = value;
                SetState(value ? State.Normal : State.Disabled, false);
            }
        }
    }

    protected virtual void OnClick()
    {
        if (current == null && isEnabled)
        {
            EventDelegate.Execute(onClick, this, ref current);
        }
    }
}
