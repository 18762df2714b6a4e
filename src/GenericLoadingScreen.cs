/*
 * The loading screen view: the text under the spinner, shown on its label, and the progress
 * slider.
 */
using UnityEngine;

public sealed class GenericLoadingScreen : MonoBehaviour
{
    public UILabel label;

    public UISlider slider;

    public string text
    {
        get { return label.text; }
        set { label.text = value; }
    }
}
