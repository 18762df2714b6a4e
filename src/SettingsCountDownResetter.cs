/*
 * Counts down ten seconds from each enable and shows the rounded seconds beside a localized revert
 * label. Once the count drops below zero, it sends Cancel through a SignalChain from the listener
 * and shows "00:" on every frame until the object is disabled.
 */
using Svelto.SignalChain;
using UnityEngine;

public sealed class SettingsCountDownResetter : MonoBehaviour
{
    public Transform listener;
    public UILabel label;

    float _counter = 10;

    void OnEnable()
    {
        // Reset on each enable so every showing starts again from ten seconds.
        _counter = 10;
    }

    void Update()
    {
        if (_counter >= 0)
        {
            if (label != null)
            {
                // Rounded for display; for example, 9.4 remaining shows as "9:".
                label.text = Mathf.Round(_counter) + ":" +
                             LocalizedStringTable<LocalizationTable>.GetInstance().Localize(
                                 "ButtonRevert_string");
            }
        }
        else
        {
            if (listener != null)
            {
                new SignalChain(listener).Send(ButtonType.Cancel);
            }

            if (label != null)
            {
                label.text = "00:" + LocalizedStringTable<LocalizationTable>.GetInstance()
                                                      .Localize("ButtonRevert_string");
            }
        }

        _counter -= Time.deltaTime;
    }
}
