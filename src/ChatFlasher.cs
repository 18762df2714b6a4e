/*
 * Flashes an NGUI button between its normal colour and flashColor every rate seconds while
 * flashing is on, and can set an attached label's text. Start takes the button's default colour as
 * the normal colour. SetNormalColor and ShouldFlash change state and repaint at once, and Update
 * does the timed toggling.
 */
using UnityEngine;

public sealed class ChatFlasher : MonoBehaviour
{
   
    public UIButton sprite;
    public Color flashColor = Color.white;
    public float rate = 1;
    public UILabel label;

    private bool m_shouldFlash = false;
    private float m_time = 0;
    private bool m_toggleState = false;
    private Color m_normalColor = Color.black;
   
    private void Start ()
    {
        m_normalColor = sprite.defaultColor;
    }

    public void SetNormalColor(Color newColor)
    {
        m_normalColor = newColor;
        sprite.defaultColor = m_toggleState ? flashColor : m_normalColor;
        // Switching isEnabled off and back on makes the button refresh so the new defaultColor
        // shows immediately; the same pair is used in Update and ShouldFlash.
        sprite.isEnabled = false;
        sprite.isEnabled = true;
    }

    public void SetLabel (string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }
   
    private void Update ()
    {
        if (m_shouldFlash)
        {
            m_time += Time.deltaTime;
            if (m_time > rate)
            {
                m_toggleState = !m_toggleState;
                sprite.defaultColor = m_toggleState ? flashColor : m_normalColor;
                sprite.isEnabled = false;
                sprite.isEnabled = true;
               
                // Subtracting rate instead of zeroing keeps the leftover time, so the beat does
                // not drift: with rate 1 and m_time 1.02 the colour toggles once and 0.02 remains.
                m_time -= rate;
            }
        }
    }
   
    public void ShouldFlash(bool b)
    {
        // Repeated calls with the current value do nothing; a real change resets the timer.
        // Turning flashing on starts in flashColor, and turning it off restores the normal colour.
        if (b != m_shouldFlash)
        {
            m_shouldFlash = b;
            m_time = 0;
            m_toggleState = b;
            sprite.defaultColor = m_toggleState ? flashColor : m_normalColor;
            sprite.isEnabled = false;
            sprite.isEnabled = true;
        }
    }
}
