/*
 * Shows a speed monitor's value in a label, scaled by unitMultiplier and formatted with
 * stringFormat, and shows or hides itself on the monitor's display signal. SetSources stores both
 * sources and subscribes to the monitor each time the source fires; OnDestroy removes both.
 */
using UnityEngine;

public sealed class SpeedometerHud : MonoBehaviour
{
    public UILabel speedText;

    public string stringFormat;

    public float unitMultiplier = 1.0f;

    SpeedMonitor _monitor;

    ButtonService2 _source;

    void Start()
    {
        gameObject.SetActive(false);
    }

    internal void SetSources(SpeedMonitor monitor, ButtonService2 source)
    {
        _monitor = monitor;
        _source = source;
        source.Add(OnSourceChanged);
    }

    void OnSourceChanged()
    {
        _monitor.Subscribe(OnSpeedChange, OnDisplayChange);
    }

    void OnDestroy()
    {
        if (_source != null)
        {
            _source.Remove(OnSourceChanged);
        }
        if (_monitor != null)
        {
            _monitor.Unsubscribe(OnSpeedChange, OnDisplayChange);
        }
    }

    void OnSpeedChange(float speed)
    {
        speedText.text = (speed * unitMultiplier).ToString(stringFormat);
    }

    void OnDisplayChange(bool show)
    {
        gameObject.SetActive(show);
    }
}
