/*
 * Part of the Rewired stand-in: writes controller maps and calibration maps as XML and reads them
 * back, so that saved bindings load again. Unreadable XML reads as null.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;

namespace Rewired.Utils
{
    internal static class MapXml
    {
        internal static string Write(ControllerMap map)
        {
            XElement root = new XElement("ControllerMap",
                new XAttribute("controllerType", map.controllerType),
                new XAttribute("categoryId", map.categoryId),
                new XAttribute("layoutId", map.layoutId),
                new XAttribute("enabled", map.enabled));
            foreach (ActionElementMap elementMap in map.GetElementMaps())
            {
                root.Add(new XElement("ActionElementMap",
                    new XAttribute("actionId", elementMap.actionId),
                    new XAttribute("elementType", elementMap.elementType),
                    new XAttribute("elementIdentifierId", elementMap.elementIdentifierId),
                    new XAttribute("axisRange", elementMap.axisRange),
                    new XAttribute("keyCode", elementMap.keyCode),
                    new XAttribute("modifierKeyFlags", elementMap.modifierKeyFlags),
                    new XAttribute("axisContribution", elementMap.axisContribution),
                    new XAttribute("invert", elementMap.invert)));
            }
            return root.ToString(SaveOptions.DisableFormatting);
        }

        internal static ControllerMap ReadControllerMap(string xml)
        {
            XElement root = Parse(xml, "ControllerMap");
            if (root == null)
            {
                return null;
            }
            try
            {
                ControllerMap map = ControllerMap.Create(
                    ReadEnum<ControllerType>(root, "controllerType"),
                    ReadInt(root, "categoryId"),
                    ReadInt(root, "layoutId"));
                map.enabled = ReadBool(root, "enabled");
                foreach (XElement element in root.Elements("ActionElementMap"))
                {
                    map.ReplaceOrCreateElementMap(new ElementAssignment(
                        ReadEnum<ControllerElementType>(element, "elementType"),
                        ReadInt(element, "elementIdentifierId"),
                        ReadEnum<AxisRange>(element, "axisRange"),
                        ReadEnum<KeyCode>(element, "keyCode"),
                        ReadEnum<ModifierKeyFlags>(element, "modifierKeyFlags"),
                        ReadInt(element, "actionId"),
                        ReadEnum<Pole>(element, "axisContribution"),
                        ReadBool(element, "invert"),
                        -1));
                }
                return map;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        internal static string Write(CalibrationMap map)
        {
            XElement root = new XElement("CalibrationMap");
            foreach (AxisCalibration axis in map.Axes)
            {
                root.Add(new XElement("Axis",
                    new XAttribute("deadZone", axis.deadZone.ToString("R", CultureInfo.InvariantCulture)),
                    new XAttribute("sensitivity", axis.sensitivity.ToString("R", CultureInfo.InvariantCulture)),
                    new XAttribute("invert", axis.invert)));
            }
            return root.ToString(SaveOptions.DisableFormatting);
        }

        internal static CalibrationMap ReadCalibration(string xml)
        {
            XElement root = Parse(xml, "CalibrationMap");
            if (root == null)
            {
                return null;
            }
            try
            {
                CalibrationMap map = new CalibrationMap();
                foreach (XElement element in root.Elements("Axis"))
                {
                    AxisCalibration axis = new AxisCalibration();
                    axis.deadZone = ReadFloat(element, "deadZone");
                    axis.sensitivity = ReadFloat(element, "sensitivity");
                    axis.invert = ReadBool(element, "invert");
                    map.Axes.Add(axis);
                }
                return map;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static XElement Parse(string xml, string rootName)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }
            try
            {
                XElement root = XElement.Parse(xml);
                return root.Name.LocalName == rootName ? root : null;
            }
            catch (XmlException)
            {
                return null;
            }
        }

        private static string ReadText(XElement element, string name)
        {
            XAttribute attribute = element.Attribute(name);
            if (attribute == null)
            {
                throw new FormatException("missing " + name);
            }
            return attribute.Value;
        }

        private static int ReadInt(XElement element, string name)
        {
            return int.Parse(ReadText(element, name), CultureInfo.InvariantCulture);
        }

        private static float ReadFloat(XElement element, string name)
        {
            return float.Parse(ReadText(element, name), CultureInfo.InvariantCulture);
        }

        private static bool ReadBool(XElement element, string name)
        {
            return bool.Parse(ReadText(element, name));
        }

        private static T ReadEnum<T>(XElement element, string name) where T : struct
        {
            T value;
            if (!Enum.TryParse(ReadText(element, name), out value))
            {
                throw new FormatException("bad " + name);
            }
            return value;
        }
    }
}
