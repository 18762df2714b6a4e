/*
 * One rebinding entry: an action (its id and the name shown for it), the pole of the axis it
 * drives, the controller map it lives in (null when the controller has none for its category) and
 * the element maps that bind it there now, the action's type and whether it is bound as a whole
 * axis.
 */
using System.Collections.Generic;
using Rewired;

internal sealed class ButtonReassignData
{
    public readonly int actionId;
    public readonly string actionName;
    public readonly Pole pole;
    public readonly List<ActionElementMap> elementMaps = new List<ActionElementMap>();
    public readonly ControllerMap controllerMap;
    public readonly InputActionType actionType;
    public readonly bool isAxis;

    public ButtonReassignData(int actionId, string actionName, Pole pole, IEnumerable<ActionElementMap> elementMaps, ControllerMap controllerMap, InputActionType actionType, bool isAxis)
    {
        this.actionId = actionId;
        this.actionName = actionName;
        this.pole = pole;
        if (elementMaps != null)
        {
            this.elementMaps.AddRange(elementMaps);
        }
        this.controllerMap = controllerMap;
        this.actionType = actionType;
        this.isAxis = isAxis;
    }
}
