/*
 * Inspector-set references for one rebinding row: action label, keyboard button, and mouse and
 * joypad axis lists.
 */
using UnityEngine;

public class InputAssignmentRow : MonoBehaviour
{
	public UILabel actionName;

	public InputAssignmentButton keyboard;

	public InputAssignmentListBox mouseAxis;

	public InputAssignmentListBox joypadAxis;
}
