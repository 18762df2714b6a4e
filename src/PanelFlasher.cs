/*
 * Shows a message by activating the panel's GameObject, then hides it after flashTime seconds
 * unless persist was requested. Hiding also disables this component, so Update stops running.
 */
using UnityEngine;

public sealed class PanelFlasher : MonoBehaviour
{
    public UILabel label;
    public float flashTime = 1f;

    private float timer = 0f;
    private bool persist = false;

    /// <summary>
    /// Hides the panel at startup unless an earlier Show call set a nonzero timer or persist.
    /// </summary>
    void Start()
    {
        if (!persist && timer == 0f)
        {
            Show(false);
        }
    }

    // Update is called once per frame
    void Update ()
    {
        if (!persist && timer > 0f)
        {
            timer -= Time.deltaTime;

            if (timer <= 0f)
            {
                Show(false);
            }
        }
    }

    public void Show(string message, bool persist = false)
    {
        if (label != null)
        {
            label.text = message;
        }

        Show(true);

        // A persistent show leaves the timer untouched, and Update skips counting until a later
        // non-persistent Show.
        if (!persist)
        {
            timer = flashTime;
        }

        this.persist = persist;
    }

    private void Show(bool show)
    {
        enabled = show;
        gameObject.SetActive(show);
    }
}
