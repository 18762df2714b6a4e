/*
 * Scrolls a panel's content with a slider: panelSize is the extent of the content, which the
 * layouts set after they build it, and the slider's value moves the content across it.
 */
using UnityEngine;

public sealed class UISliderPanelMover : MonoBehaviour
{
    public UISlider slider;
    public Vector2 panelSize;

    Vector3 _startPosition;

    void Start()
    {
        _startPosition = transform.localPosition;
    }

    void Update()
    {
        if (slider != null)
        {
            transform.localPosition = _startPosition + new Vector3(-slider.value * panelSize.x, slider.value * panelSize.y, 0f);
        }
    }
}
