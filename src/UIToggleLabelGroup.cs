/*
 * A group of toggle buttons of which one is selected: selecting the one whose toggle object is
 * given shows that object and hides the others'.
 */
using UnityEngine;

public sealed class UIToggleLabelGroup : MonoBehaviour
{
    public UIButton[] buttonGOs;

    public void SelectedButton(GameObject selected)
    {
        foreach (UIButton button in buttonGOs)
        {
            if (button != null)
            {
                button.tweenTarget.SetActive(button.tweenTarget == selected);
            }
        }
    }
}
