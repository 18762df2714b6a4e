/*
 * Shows an altitude tracker's value in a label, scaled by unitMultiplier and formatted with
 * stringFormat, and shows or hides itself on the tracker's display signal. Bind stores both
 * sources and registers a handler that subscribes to the tracker each time senderSource fires;
 * OnDestroy removes both registrations.
 */
using Svelto.ES.Legacy;
using UnityEngine;

public sealed class AltimeterHud: MonoBehaviour
{
    public UILabel speedText;

    public string stringFormat;

    public float unitMultiplier = 1.0f;

    AltitudeTracker _senderModel;

    ButtonService2 onSenderChanged;

    private void Start()
    {
        // Stays hidden until the tracker's display callback turns it on.
        this.gameObject.SetActive(false);
    }   

    internal void Bind(AltitudeTracker sender, ButtonService2 senderSource)
    {
        _senderModel = sender;
        onSenderChanged = senderSource;

        senderSource.Add(OnSenderChangedDirectory);
    }

    void OnSenderChangedDirectory()
    {
        _senderModel.Subscribe(OnSpeedChange, OnDisplayChange);
    }

    private void OnDestroy()
    {
        if (onSenderChanged != null)
        {
            onSenderChanged.Remove(OnSenderChangedDirectory);
        }

        if (_senderModel != null)
        {
            _senderModel.Unsubscribe(OnSpeedChange, OnDisplayChange);
        }
    }

    void OnSpeedChange(float speed)
    {
        // With unitMultiplier 2, a value of 15 is shown as 30 in stringFormat.
        speed *= unitMultiplier;

        speedText.text = speed.ToString(stringFormat);
    }

    void OnDisplayChange(bool show)
    {
        this.gameObject.SetActive(show);
    }
}
