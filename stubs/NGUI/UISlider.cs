/* Stand-in for NGUI's UISlider: keeps a value between 0 and 1, shows it as the fill of its
   foreground sprite and runs its onChange delegates when it changes. */
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
    /// <summary>
    /// The slider whose onChange delegates are running.
    /// </summary>
    public static UISlider current;

    public UIWidget foregroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float clamped = Mathf.Clamp01(value);
            if (mValue == clamped)
            {
                return;
            }
            mValue = clamped;
            ForceUpdate();
            if (current == null)
            {
                EventDelegate.Execute(onChange, this, ref current);
            }
        }
    }

    /// <summary>
    /// Brings the foreground in line with the value.
    /// </summary>
    public void ForceUpdate()
    {
        UISprite sprite = foregroundWidget as UISprite;
        if (sprite != null)
        {
            sprite.fillAmount = mValue;
        }
    }
}
