/*
 * One button of a toggle group: a click marks it as the group's selected button, which shows its
 * toggleObject and hides those of the other buttons in the group.
 */
using UnityEngine;

public sealed class UIToggleButtonBroadcaster : MonoBehaviour
{
    public GameObject toggleObject;

    public void OnClick()
    {
        UIToggleButtonGroup group = GetComponentInParent<UIToggleButtonGroup>();
        if (group != null)
        {
            group.Select(this);
        }
    }
}
