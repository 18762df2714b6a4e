/*
 * The rebinding rows of one action category: its id and name, and for each action (or each pole
 * of a two-sided axis) three entries in order, for the keyboard, the mouse and the joystick,
 * keyed by their position.
 */
using System.Collections.Generic;

internal sealed class ButtonActionMap
{
    public int catecoryId;
    public string categoryName;
    public Dictionary<int, ButtonReassignData> map = new Dictionary<int, ButtonReassignData>();
}
