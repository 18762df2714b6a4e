/*
 * Stand-in for Rewired's save data: what a player's controller maps and a joystick's calibration
 * look like when handed out for saving. Each record points at the live map, whose ToXmlString
 * gives the text to store.
 */
using System;
using System.Collections.Generic;

namespace Rewired
{
    public sealed class PlayerSaveData
    {
        private readonly List<ControllerMapSaveData> _controllerMapSaveData;

        internal PlayerSaveData(List<ControllerMapSaveData> controllerMapSaveData)
        {
            _controllerMapSaveData = controllerMapSaveData;
        }

        public IEnumerable<ControllerMapSaveData> AllControllerMapSaveData
        {
            get { return _controllerMapSaveData; }
        }
    }

    public class ControllerMapSaveData
    {
        internal ControllerMapSaveData(ControllerMap map, Controller controller)
        {
            this.map = map;
            controllerType = controller.type;
            controllerHardwareIdentifier = controller.hardwareIdentifier;
        }

        public ControllerMap map { get; private set; }
        public ControllerType controllerType { get; private set; }
        public string controllerHardwareIdentifier { get; private set; }

        public Type mapType
        {
            get { return map.GetType(); }
        }

        public string mapTypeString
        {
            get { return mapType.Name; }
        }
    }

    public sealed class JoystickMapSaveData : ControllerMapSaveData
    {
        internal JoystickMapSaveData(ControllerMap map, Joystick joystick) : base(map, joystick)
        {
            joystickHardwareTypeGuid = joystick.hardwareTypeGuid;
        }

        public Guid joystickHardwareTypeGuid { get; private set; }
    }

    public sealed class JoystickCalibrationMapSaveData
    {
        internal JoystickCalibrationMapSaveData(CalibrationMap map, ControllerType controllerType, string hardwareIdentifier, Guid joystickHardwareTypeGuid)
        {
            this.map = map;
            this.controllerType = controllerType;
            this.hardwareIdentifier = hardwareIdentifier;
            this.joystickHardwareTypeGuid = joystickHardwareTypeGuid;
        }

        public CalibrationMap map { get; private set; }
        public ControllerType controllerType { get; private set; }
        public string hardwareIdentifier { get; private set; }
        public Guid joystickHardwareTypeGuid { get; private set; }
    }
}
