/*
 * The parts of an input dialog that its controller drives: the OK and Cancel buttons, the input
 * field (none on a dialog that only asks to confirm) and the object holding the dialog's graphics.
 */
using UnityEngine;

public sealed class InputDialog : MonoBehaviour
{
    public InputDialogButton OkButton;

    public InputDialogButton CancelButton;

    public UIInput Input;

    public GameObject GraphicHolder;
}
