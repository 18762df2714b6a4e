/*
 * Shows and hides an InputDialog and tracks whether it is open. Open points OK at a closure that
 * passes the input field's text to the data's OK callback, or null when the dialog has no input
 * field. Cancel is pointed straight at the cancel callback. Neither button closes the dialog here;
 * only Close hides it and clears the flag.
 */
using UnityEngine;

public sealed class InputDialogController
{
	private readonly InputDialog inputDialog;

	private bool isDialogOpen;

	public bool IsOpen
	{
		get
		{
			return isDialogOpen;
		}
	}

	public InputDialogController(InputDialog dialog)
	{
		inputDialog = dialog;
	}

	public void Open(InputDialogData data)
	{
		InputDialogData data2 = data;
		inputDialog.OkButton.OnClicked = delegate
		{
			if (inputDialog.Input != null)
			{
				data2.OnOkClicked(inputDialog.Input.value);
			}
			else
			{
				data2.OnOkClicked(null);
			}
		};
		inputDialog.CancelButton.OnClicked = data2.OnCancelClicked;
		inputDialog.GraphicHolder.SetActive(true);
		SetIsOpen(true);
	}

	public void Close()
	{
		inputDialog.GraphicHolder.SetActive(false);
		SetIsOpen(false);
	}

	private void SetIsOpen(bool isOpen)
	{
		isDialogOpen = isOpen;
	}
}
