/*
 * Polls Rewired for the first input to bind, on the controller type given at construction.
 * PollControllerForAssignment dispatches on that type and returns true once something was caught,
 * after which GetAssignmentInfo returns the stored polling info. Controller types other than
 * keyboard, joystick and mouse return false. playerId and sourceControllerId stay 0, since nothing
 * in this class sets them.
 */
using Rewired;
using UnityEngine;

public class InputRemapPollerRewired
{
	private int playerId;

	private int sourceControllerId;

	private ControllerType controllerType;

	private ControllerPollingInfo assignmentInfo = default(ControllerPollingInfo);

	public InputRemapPollerRewired(ControllerType type)
	{
		controllerType = type;
	}

	public ModifierKeyFlags GetModifierKeyFlags()
	{
		// Always reports that no modifier keys are held.
		return ModifierKeyFlags.None;
	}

	public ControllerPollingInfo GetAssignmentInfo()
	{
		return assignmentInfo;
	}

	public bool PollControllerForAssignment()
	{
		bool result = false;
		switch (controllerType)
		{
		case ControllerType.Keyboard:
			result = PollKeyboard();
			break;
		case ControllerType.Joystick:
			result = PollJoystick();
			break;
		case ControllerType.Mouse:
			result = PollMouse();
			break;
		}
		return result;
	}

	private bool PollKeyboard()
	{
		ControllerPollingInfo[] array = ReInput.controllers.Keyboard.PollForAllKeys();
		ControllerPollingInfo[] array2 = array;
		foreach (ControllerPollingInfo controllerPollingInfo in array2)
		{
			// Takes the first acceptable key among all keys the poll returned; if none qualifies,
			// the previous assignmentInfo is kept.
			if (IsAssignableKey(controllerPollingInfo.keyboardKey))
			{
				assignmentInfo = controllerPollingInfo;
				return true;
			}
		}
		return false;
	}

	private static bool IsAssignableKey(KeyCode keyCode)
	{
		// Escape is never accepted as a binding, and neither is an empty key.
		return keyCode != KeyCode.None && keyCode != KeyCode.Escape;
	}

	private bool PollJoystick()
	{
		Player player = ReInput.players.GetPlayer(playerId);
		if (player == null)
		{
			return false;
		}
		ControllerType sourceControllerType = controllerType;
		int controllerId = sourceControllerId;
		// Unlike the keyboard path, a failed poll overwrites assignmentInfo with the unsuccessful
		// result.
		assignmentInfo = player.controllers.polling.PollControllerForFirstButton(sourceControllerType, controllerId);
		return assignmentInfo.success;
	}

	private bool PollMouse()
	{
		Player player = ReInput.players.GetPlayer(playerId);
		if (player == null)
		{
			return false;
		}
		ControllerType sourceControllerType = controllerType;
		int controllerId = sourceControllerId;
		assignmentInfo = player.controllers.polling.PollControllerForFirstButton(sourceControllerType, controllerId);
		return assignmentInfo.success;
	}
}
