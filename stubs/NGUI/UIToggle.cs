/* Stand-in for NGUI's UIToggle: a checkbox that keeps its value and runs its onChange delegates
   whenever the value changes. A click flips it. */
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    /// <summary>
    /// The toggle whose onChange delegates are running.
    /// </summary>
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (mIsActive == value)
            {
                return;
            }
            mIsActive = value;
            if (current == null)
            {
                EventDelegate.Execute(onChange, this, ref current);
            }
        }
    }

    void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }
}
