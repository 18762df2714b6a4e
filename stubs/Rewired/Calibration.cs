/*
 * Stand-in for Rewired's joystick calibration: a calibration map holds one entry per axis (dead
 * zone, sensitivity, inversion) and writes itself to XML and back (Rewired.Utils.MapXml).
 */
using System.Collections.Generic;
using Rewired.Utils;

namespace Rewired
{
    public sealed class AxisCalibration
    {
        public float deadZone { get; set; }
        public float sensitivity { get; set; }
        public bool invert { get; set; }
    }

    public sealed class CalibrationMap
    {
        private readonly List<AxisCalibration> _axes = new List<AxisCalibration>();

        public IList<AxisCalibration> Axes
        {
            get { return _axes; }
        }

        public string ToXmlString()
        {
            return MapXml.Write(this);
        }

        internal static CalibrationMap FromXmlString(string xmlString)
        {
            return MapXml.ReadCalibration(xmlString);
        }
    }
}
