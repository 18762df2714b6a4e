/*
 * The button of a rebinding row that shows what one controller binds to the row's action; a click
 * asks the controls screen to wait for the next input of that controller.
 */
using System;
using UnityEngine;

public sealed class InputAssignmentButton : MonoBehaviour
{
    public enum InputType
    {
        Keyboard,
        Mouse,
        Joypad
    }

    public InputType inputType;
    public UILabel label;

    internal Action<InputAssignmentButton> onClicked;

    public void OnClick()
    {
        if (onClicked != null)
        {
            onClicked(this);
        }
    }
}
