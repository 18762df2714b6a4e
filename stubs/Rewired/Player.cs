/*
 * Stand-in for Rewired's Player: a named player with the controllers it uses and its controller
 * maps. Working map store: maps are kept per controller type and id, can be added, found by
 * category, cleared, loaded from XML, and handed out as save data. Its actions read the engine's
 * keys and mouse through those maps.
 */
using System.Collections.Generic;
using Rewired.Utils;
using UnityEngine;

namespace Rewired
{
    public sealed class Player
    {
        private readonly ControllerHelper _controllers;

        public Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            _controllers = new ControllerHelper();
        }

        public int id { get; private set; }
        public string name { get; private set; }

        public ControllerHelper controllers
        {
            get { return _controllers; }
        }

        /* The actions read the engine's keys and mouse through the player's enabled keyboard and
           mouse maps. A mouse map's axis elements 0, 1 and 2 are the engine's "Mouse X", "Mouse Y"
           and "Mouse ScrollWheel" axes, its button elements from 3 on the mouse buttons from 0 on. */
        public bool GetButtonDown(string actionName)
        {
            return AnyElement(actionName, Input.GetKeyDown);
        }

        public bool GetButtonUp(string actionName)
        {
            return AnyElement(actionName, Input.GetKeyUp);
        }

        /* The sum of the bound elements: a held key or button gives its pole, a mouse axis its value. */
        public float GetAxis(string actionName)
        {
            float value = 0f;
            foreach (ActionElementMap element in ElementsOf(actionName))
            {
                if (element.elementType == ControllerElementType.Axis && element.controllerMap.controllerType == ControllerType.Mouse)
                {
                    value += Input.GetAxis(MouseAxes[element.elementIdentifierId]) * (element.invert ? -1f : 1f);
                }
                else if (Input.GetKey(KeyOf(element)))
                {
                    value += element.axisContribution == Pole.Negative ? -1f : 1f;
                }
            }
            return value;
        }

        private static readonly string[] MouseAxes = { "Mouse X", "Mouse Y", "Mouse ScrollWheel" };

        private bool AnyElement(string actionName, System.Func<KeyCode, bool> key)
        {
            foreach (ActionElementMap element in ElementsOf(actionName))
            {
                if (key(KeyOf(element)))
                {
                    return true;
                }
            }
            return false;
        }

        /* The engine's key of a keyboard element or a mouse button element; None, which is never held, for the others. */
        private static KeyCode KeyOf(ActionElementMap element)
        {
            switch (element.controllerMap.controllerType)
            {
                case ControllerType.Keyboard:
                    return element.keyCode;
                case ControllerType.Mouse:
                    return element.elementType == ControllerElementType.Button && element.elementIdentifierId >= 3 ? KeyCode.Mouse0 + (element.elementIdentifierId - 3) : KeyCode.None;
                default:
                    return KeyCode.None;
            }
        }

        private IEnumerable<ActionElementMap> ElementsOf(string actionName)
        {
            InputAction action = ReInput.mapping.GetAction(actionName);
            if (action == null)
            {
                yield break;
            }
            foreach (ControllerHelper.MapHelper.Entry entry in _controllers.maps.entries)
            {
                if (entry.map.enabled)
                {
                    foreach (ActionElementMap element in entry.map.GetElementMapsWithAction(action.id))
                    {
                        yield return element;
                    }
                }
            }
        }

        /* The player's maps for saving; with userAssignableMapsOnly, maps of categories the user may not reassign are left out. */
        public PlayerSaveData GetSaveData(bool userAssignableMapsOnly)
        {
            List<ControllerMapSaveData> result = new List<ControllerMapSaveData>();
            foreach (ControllerHelper.MapHelper.Entry entry in _controllers.maps.entries)
            {
                if (userAssignableMapsOnly && !ReInput.mapping.IsUserAssignableMapCategory(entry.map.categoryId))
                {
                    continue;
                }
                Controller controller = _controllers.Find(entry.controllerType, entry.controllerId);
                if (controller == null)
                {
                    continue;
                }
                Joystick joystick = controller as Joystick;
                result.Add(joystick != null ? new JoystickMapSaveData(entry.map, joystick) : new ControllerMapSaveData(entry.map, controller));
            }
            return new PlayerSaveData(result);
        }

        public sealed class ControllerHelper
        {
            private readonly List<Joystick> _joysticks = new List<Joystick>();
            private readonly MapHelper _maps;
            private readonly PollingHelper _polling;

            internal ControllerHelper()
            {
                _maps = new MapHelper();
                _polling = new PollingHelper();
            }

            public Keyboard Keyboard
            {
                get { return ReInput.controllers.Keyboard; }
            }

            public Mouse Mouse
            {
                get { return ReInput.controllers.Mouse; }
            }

            /* The joysticks assigned to this player. */
            public IList<Joystick> Joysticks
            {
                get { return _joysticks; }
            }

            public MapHelper maps
            {
                get { return _maps; }
            }

            public PollingHelper polling
            {
                get { return _polling; }
            }

            internal Controller Find(ControllerType controllerType, int controllerId)
            {
                switch (controllerType)
                {
                    case ControllerType.Keyboard:
                        return Keyboard;
                    case ControllerType.Mouse:
                        return Mouse;
                    default:
                        Joystick joystick = _joysticks.Find(j => j.id == controllerId);
                        return joystick ?? ReInput.controllers.FindJoystick(controllerId);
                }
            }

            public sealed class MapHelper
            {
                internal sealed class Entry
                {
                    public ControllerType controllerType;
                    public int controllerId;
                    public ControllerMap map;
                }

                internal readonly List<Entry> entries = new List<Entry>();

                public bool AddMap(ControllerType controllerType, int controllerId, ControllerMap map)
                {
                    if (map == null || map.controllerType != controllerType)
                    {
                        return false;
                    }
                    Entry entry = new Entry();
                    entry.controllerType = controllerType;
                    entry.controllerId = controllerId;
                    entry.map = map;
                    entries.Add(entry);
                    return true;
                }

                /* Adds the maps written in the XML texts; texts that do not read as a map of that controller type are skipped. */
                public int AddMapsFromXml(ControllerType controllerType, int controllerId, List<string> xmlData)
                {
                    int added = 0;
                    if (xmlData == null)
                    {
                        return added;
                    }
                    foreach (string xml in xmlData)
                    {
                        ControllerMap map = MapXml.ReadControllerMap(xml);
                        if (AddMap(controllerType, controllerId, map))
                        {
                            added++;
                        }
                    }
                    return added;
                }

                public IEnumerable<ControllerMap> GetMaps(ControllerType controllerType, int controllerId)
                {
                    List<ControllerMap> result = new List<ControllerMap>();
                    foreach (Entry entry in entries)
                    {
                        if (entry.controllerType == controllerType && entry.controllerId == controllerId)
                        {
                            result.Add(entry.map);
                        }
                    }
                    return result;
                }

                public ControllerMap GetFirstMapInCategory(ControllerType controllerType, int controllerId, int categoryId)
                {
                    foreach (Entry entry in entries)
                    {
                        if (entry.controllerType == controllerType && entry.controllerId == controllerId && entry.map.categoryId == categoryId)
                        {
                            return entry.map;
                        }
                    }
                    return null;
                }

                public ControllerMap GetFirstMapInCategory(ControllerType controllerType, int controllerId, string categoryName)
                {
                    InputMapCategory category = ReInput.mapping.GetMapCategory(categoryName);
                    if (category == null)
                    {
                        return null;
                    }
                    return GetFirstMapInCategory(controllerType, controllerId, category.id);
                }

                public void ClearMaps(ControllerType controllerType, bool userAssignableOnly)
                {
                    entries.RemoveAll(e => e.controllerType == controllerType
                        && (!userAssignableOnly || ReInput.mapping.IsUserAssignableMapCategory(e.map.categoryId)));
                }

                public void ClearAllMaps(bool userAssignableOnly)
                {
                    entries.RemoveAll(e => !userAssignableOnly || ReInput.mapping.IsUserAssignableMapCategory(e.map.categoryId));
                }
            }

            public sealed class PollingHelper
            {
                /* The first held button of that controller; only the keyboard reports anything, through the engine. */
                public ControllerPollingInfo PollControllerForFirstButton(ControllerType controllerType, int controllerId)
                {
                    if (controllerType == ControllerType.Keyboard)
                    {
                        ControllerPollingInfo[] pressed = ReInput.controllers.Keyboard.PollForAllKeys();
                        if (pressed.Length > 0)
                        {
                            return pressed[0];
                        }
                    }
                    return default(ControllerPollingInfo);
                }
            }
        }
    }
}
