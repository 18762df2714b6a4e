/*
 * Stand-in for Rewired's controllers: the keyboard, the mouse and joysticks, each with its
 * element identifiers. Plain: a controller has the elements it is given; no device is read except
 * that the keyboard poll asks the engine which keys are held.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class ControllerElementIdentifier
    {
        public ControllerElementIdentifier(int id, string name, ControllerElementType elementType)
        {
            this.id = id;
            this.name = name;
            this.elementType = elementType;
        }

        public int id { get; private set; }
        public string name { get; private set; }
        public ControllerElementType elementType { get; private set; }
    }

    public abstract class Controller
    {
        private readonly List<ControllerElementIdentifier> _elementIdentifiers = new List<ControllerElementIdentifier>();

        protected Controller(int id, string name, ControllerType type, string hardwareIdentifier)
        {
            this.id = id;
            this.name = name;
            this.type = type;
            this.hardwareIdentifier = hardwareIdentifier;
        }

        public int id { get; private set; }
        public string name { get; private set; }
        public ControllerType type { get; private set; }
        public string hardwareIdentifier { get; private set; }

        public string mapTypeString
        {
            get { return ControllerMap.MapTypeFor(type).Name; }
        }

        /* Every element of the controller, axes and buttons. */
        public IList<ControllerElementIdentifier> ElementIdentifiers
        {
            get { return _elementIdentifiers; }
        }

        public IList<ControllerElementIdentifier> AxisElementIdentifiers
        {
            get { return _elementIdentifiers.FindAll(e => e.elementType == ControllerElementType.Axis); }
        }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(0, "Keyboard", ControllerType.Keyboard, "Keyboard")
        {
        }

        /* One successful polling result for every keyboard key the engine reports held. */
        public ControllerPollingInfo[] PollForAllKeys()
        {
            List<ControllerPollingInfo> pressed = new List<ControllerPollingInfo>();
            foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
            {
                if (key != KeyCode.None && key < KeyCode.Mouse0 && Input.GetKey(key))
                {
                    pressed.Add(new ControllerPollingInfo(true, ControllerType.Keyboard, id, (int)key, ControllerElementType.Button, key));
                }
            }
            return pressed.ToArray();
        }
    }

    public sealed class Mouse : Controller
    {
        internal Mouse() : base(0, "Mouse", ControllerType.Mouse, "Mouse")
        {
        }
    }

    public sealed class Joystick : Controller
    {
        private CalibrationMap _calibrationMap = new CalibrationMap();

        public Joystick(int id, string name, string hardwareIdentifier, Guid hardwareTypeGuid)
            : base(id, name, ControllerType.Joystick, hardwareIdentifier)
        {
            this.hardwareTypeGuid = hardwareTypeGuid;
        }

        public Guid hardwareTypeGuid { get; private set; }

        public CalibrationMap calibrationMap
        {
            get { return _calibrationMap; }
        }

        public JoystickCalibrationMapSaveData GetCalibrationMapSaveData()
        {
            return new JoystickCalibrationMapSaveData(_calibrationMap, type, hardwareIdentifier, hardwareTypeGuid);
        }

        /* Replaces the calibration with the one in the XML; empty or unreadable XML changes nothing. */
        public bool ImportCalibrationMapFromXmlString(string xmlString)
        {
            CalibrationMap imported = CalibrationMap.FromXmlString(xmlString);
            if (imported == null)
            {
                return false;
            }
            _calibrationMap = imported;
            return true;
        }
    }
}
