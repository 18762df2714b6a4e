/*
 * Stand-in for Rewired's assignment records: ElementAssignment (what to bind in a controller map),
 * ElementAssignmentConflictCheck (the same binding, named by player, controller and map, to test
 * for conflicts) and ControllerPollingInfo (the result of polling a controller for input).
 */
using UnityEngine;

namespace Rewired
{
    public struct ElementAssignment
    {
        public int elementMapId;
        public ControllerElementType elementType;
        public int elementIdentifierId;
        public AxisRange axisRange;
        public KeyCode keyboardKey;
        public ModifierKeyFlags modifierKeyFlags;
        public int actionId;
        public Pole axisContribution;
        public bool invert;

        public ElementAssignment(ControllerElementType elementType, int elementIdentifierId, AxisRange axisRange, KeyCode keyboardKey,
            ModifierKeyFlags modifierKeyFlags, int actionId, Pole axisContribution, bool invert, int elementMapId)
        {
            this.elementMapId = elementMapId;
            this.elementType = elementType;
            this.elementIdentifierId = elementIdentifierId;
            this.axisRange = axisRange;
            this.keyboardKey = keyboardKey;
            this.modifierKeyFlags = modifierKeyFlags;
            this.actionId = actionId;
            this.axisContribution = axisContribution;
            this.invert = invert;
        }
    }

    public struct ElementAssignmentConflictCheck
    {
        public int playerId;
        public ControllerType controllerType;
        public int controllerId;
        public int controllerMapId;
        public ControllerElementType elementType;
        public int elementIdentifierId;
        public AxisRange axisRange;
        public KeyCode keyboardKey;
        public ModifierKeyFlags modifierKeyFlags;
        public int actionId;
        public Pole axisContribution;
        public bool invert;
        public int elementMapId;

        public ElementAssignmentConflictCheck(int playerId, ControllerType controllerType, int controllerId, int controllerMapId,
            ControllerElementType elementType, int elementIdentifierId, AxisRange axisRange, KeyCode keyboardKey,
            ModifierKeyFlags modifierKeyFlags, int actionId, Pole axisContribution, bool invert)
        {
            this.playerId = playerId;
            this.controllerType = controllerType;
            this.controllerId = controllerId;
            this.controllerMapId = controllerMapId;
            this.elementType = elementType;
            this.elementIdentifierId = elementIdentifierId;
            this.axisRange = axisRange;
            this.keyboardKey = keyboardKey;
            this.modifierKeyFlags = modifierKeyFlags;
            this.actionId = actionId;
            this.axisContribution = axisContribution;
            this.invert = invert;
            elementMapId = -1;
        }

        public ElementAssignment ToElementAssignment()
        {
            return new ElementAssignment(elementType, elementIdentifierId, axisRange, keyboardKey, modifierKeyFlags, actionId, axisContribution, invert, elementMapId);
        }
    }

    public struct ControllerPollingInfo
    {
        public ControllerPollingInfo(bool success, ControllerType controllerType, int controllerId, int elementIdentifierId,
            ControllerElementType elementType, KeyCode keyboardKey)
        {
            this.success = success;
            this.controllerType = controllerType;
            this.controllerId = controllerId;
            this.elementIdentifierId = elementIdentifierId;
            this.elementType = elementType;
            this.keyboardKey = keyboardKey;
        }

        public bool success { get; private set; }
        public ControllerType controllerType { get; private set; }
        public int controllerId { get; private set; }
        public int elementIdentifierId { get; private set; }
        public ControllerElementType elementType { get; private set; }
        public KeyCode keyboardKey { get; private set; }
    }
}
