/*
 * The list of a rebinding row that shows what an axis controller (the mouse or a joypad) binds to
 * the row's action, and lets the player pick one of that controller's axes or buttons instead.
 */
using System;
using UnityEngine;

public sealed class InputAssignmentListBox : MonoBehaviour
{
    public UIPopupList list;

    internal Action<InputAssignmentListBox, string> onPicked;

    public void OnSelectionChange()
    {
        if (onPicked != null)
        {
            onPicked(this, list.value);
        }
    }
}
