/*
 * Forwards NGUI's OnClick message to an assignable action, but only while enabled. Awake installs
 * one shared no-op action and enables the button, so clicks before a handler is set do nothing.
 * Values set before Awake runs are overwritten.
 */
using System;
using UnityEngine;

public sealed class InputDialogButton : MonoBehaviour
{
	private Action onClicked;

	private bool isEnabled;

	private static Action noOpAction;

	public Action OnClicked
	{
		set
		{
			onClicked = value;
		}
	}

	public bool IsEnabled
	{
		set
		{
			isEnabled = value;
		}
	}

	private void Awake()
	{
		if (noOpAction == null)
		{
			noOpAction = new Action(DoNothing);
		}
		OnClicked = noOpAction;
		IsEnabled = true;
	}

	private void OnClick()
	{
		if (GetIsEnabled())
		{
			GetOnClicked().Invoke();
		}
	}

	private bool GetIsEnabled()
	{
		return isEnabled;
	}

	private Action GetOnClicked()
	{
		return onClicked;
	}

	private static void DoNothing()
	{
	}
}
