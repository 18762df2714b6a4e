/*
 * Stand-in for Rewired's controller maps: the bindings of one controller in one map category and
 * layout, as a list of action element maps. Working: element maps can be added, replaced, looked
 * up and deleted, and a map writes itself to XML and is read back from it (Rewired.Utils.MapXml).
 */
using System;
using System.Collections.Generic;
using Rewired.Utils;

namespace Rewired
{
    public abstract class ControllerMap
    {
        private static int _nextMapId = 1;

        private readonly List<ActionElementMap> _elementMaps = new List<ActionElementMap>();

        protected ControllerMap(int categoryId, int layoutId)
        {
            id = _nextMapId++;
            this.categoryId = categoryId;
            this.layoutId = layoutId;
            enabled = true;
        }

        public int id { get; private set; }
        public int categoryId { get; private set; }
        public int layoutId { get; private set; }
        public bool enabled { get; set; }
        public abstract ControllerType controllerType { get; }

        public ActionElementMap[] GetElementMaps()
        {
            return _elementMaps.ToArray();
        }

        public ActionElementMap[] GetElementMapsWithAction(int actionId)
        {
            return _elementMaps.FindAll(m => m.actionId == actionId).ToArray();
        }

        /* Rewrites the element map with the assignment's elementMapId, or adds a new one when there is none. */
        public bool ReplaceOrCreateElementMap(ElementAssignment assignment)
        {
            ActionElementMap existing = _elementMaps.Find(m => m.id == assignment.elementMapId);
            if (existing != null)
            {
                existing.Assign(assignment);
                return true;
            }
            _elementMaps.Add(new ActionElementMap(this, assignment));
            return true;
        }

        public bool DeleteElementMap(int elementMapId)
        {
            return _elementMaps.RemoveAll(m => m.id == elementMapId) > 0;
        }

        public string ToXmlString()
        {
            return MapXml.Write(this);
        }

        internal static Type MapTypeFor(ControllerType controllerType)
        {
            switch (controllerType)
            {
                case ControllerType.Mouse:
                    return typeof(MouseMap);
                case ControllerType.Joystick:
                    return typeof(JoystickMap);
                default:
                    return typeof(KeyboardMap);
            }
        }

        internal static ControllerMap Create(ControllerType controllerType, int categoryId, int layoutId)
        {
            switch (controllerType)
            {
                case ControllerType.Mouse:
                    return new MouseMap(categoryId, layoutId);
                case ControllerType.Joystick:
                    return new JoystickMap(categoryId, layoutId);
                default:
                    return new KeyboardMap(categoryId, layoutId);
            }
        }
    }

    public sealed class KeyboardMap : ControllerMap
    {
        public KeyboardMap(int categoryId, int layoutId) : base(categoryId, layoutId)
        {
        }

        public override ControllerType controllerType
        {
            get { return ControllerType.Keyboard; }
        }
    }

    public sealed class MouseMap : ControllerMap
    {
        public MouseMap(int categoryId, int layoutId) : base(categoryId, layoutId)
        {
        }

        public override ControllerType controllerType
        {
            get { return ControllerType.Mouse; }
        }
    }

    public sealed class JoystickMap : ControllerMap
    {
        public JoystickMap(int categoryId, int layoutId) : base(categoryId, layoutId)
        {
        }

        public override ControllerType controllerType
        {
            get { return ControllerType.Joystick; }
        }
    }
}
