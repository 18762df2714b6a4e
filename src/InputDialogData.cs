/*
 * OK and Cancel callbacks; the defaults are empty delegates, but the two-argument constructor
 * stores whatever it is given.
 */
using System;

public sealed class InputDialogData
{
	public Action OnCancelClicked = delegate
	{
	};

	public Action<string> OnOkClicked = delegate
	{
	};

	public InputDialogData()
	{
	}

	public InputDialogData(Action<string> okClicked, Action cancelClicked)
	{
		OnOkClicked = okClicked;
		OnCancelClicked = cancelClicked;
	}
}
