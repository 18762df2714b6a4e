/*
 * Read-only value describing one mouse event: button, button state and position. The fields are
 * set only in the constructor, whose ": this()" zeroes them first, as a struct must be fully
 * assigned before it calls its own methods.
 */
using UnityEngine;

public struct InputMouseData
{
	private MouseButton buttonValue;

	private MouseButtonState stateValue;

	private Vector2 posValue;

	public InputMouseData(MouseButton button, MouseButtonState state, Vector2 pos)
		: this()
	{
		SetButton(button);
		SetState(state);
		SetPos(pos);
	}

	public MouseButton button
	{
		get
		{
			return buttonValue;
		}
	}

	public MouseButtonState state
	{
		get
		{
			return stateValue;
		}
	}

	public Vector2 pos
	{
		get
		{
			return posValue;
		}
	}

	private void SetButton(MouseButton value)
	{
		buttonValue = value;
	}

	private void SetState(MouseButtonState value)
	{
		stateValue = value;
	}

	private void SetPos(Vector2 value)
	{
		posValue = value;
	}
}
