/* Stand-in for Rewired's ActionElementMap: one binding of an action to a controller element inside a controller map. */
using UnityEngine;

namespace Rewired
{
    public sealed class ActionElementMap
    {
        private static int _nextElementMapId = 1;

        internal ActionElementMap(ControllerMap controllerMap, ElementAssignment assignment)
        {
            id = _nextElementMapId++;
            this.controllerMap = controllerMap;
            Assign(assignment);
        }

        public int id { get; private set; }
        public ControllerMap controllerMap { get; private set; }
        public int actionId { get; private set; }
        public ControllerElementType elementType { get; private set; }
        public int elementIdentifierId { get; private set; }
        public AxisRange axisRange { get; private set; }
        public KeyCode keyCode { get; private set; }
        public ModifierKeyFlags modifierKeyFlags { get; private set; }
        public Pole axisContribution { get; private set; }
        public bool invert { get; private set; }

        internal void Assign(ElementAssignment assignment)
        {
            actionId = assignment.actionId;
            elementType = assignment.elementType;
            elementIdentifierId = assignment.elementIdentifierId;
            axisRange = assignment.axisRange;
            keyCode = assignment.keyboardKey;
            modifierKeyFlags = assignment.modifierKeyFlags;
            axisContribution = assignment.axisContribution;
            invert = assignment.invert;
        }
    }
}
