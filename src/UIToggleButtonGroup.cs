/*
 * Groups the toggle buttons below it, of which one at a time is shown as selected.
 */
using UnityEngine;

public sealed class UIToggleButtonGroup : MonoBehaviour
{
    public void Select(UIToggleButtonBroadcaster selected)
    {
        UIToggleButtonBroadcaster[] buttons = GetComponentsInChildren<UIToggleButtonBroadcaster>(true);
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].toggleObject != null)
            {
                buttons[i].toggleObject.SetActive(buttons[i] == selected);
            }
        }
    }
}
