/*
 * Stand-in for Rewired's ReInput: the players, the controllers (keyboard, mouse, joysticks) with
 * assignment conflict checking, and the mapping definitions (actions and their categories, map
 * categories, layouts).
 * The players and definitions come from the input manager's user data when it wakes; no devices
 * are connected, so there are no joysticks unless some are given.
 */
using System.Collections.Generic;
using Rewired.Data;

namespace Rewired
{
    public static class ReInput
    {
        private static PlayerHelper _players = new PlayerHelper(new UserData());
        private static ControllerHelper _controllers = new ControllerHelper();
        private static MappingHelper _mapping = new MappingHelper(new UserData());

        public static PlayerHelper players
        {
            get { return _players; }
        }

        public static ControllerHelper controllers
        {
            get { return _controllers; }
        }

        public static MappingHelper mapping
        {
            get { return _mapping; }
        }

        internal static void Initialize(UserData userData)
        {
            _players = new PlayerHelper(userData);
            _controllers = new ControllerHelper();
            _mapping = new MappingHelper(userData);
        }

        public sealed class PlayerHelper
        {
            private readonly List<Player> _players;

            internal PlayerHelper(UserData userData)
            {
                _players = new List<Player>(userData.players);
            }

            public IList<Player> AllPlayers
            {
                get { return _players.AsReadOnly(); }
            }

            public Player GetPlayer(int playerId)
            {
                return _players.Find(p => p.id == playerId);
            }

            public Player GetPlayer(string name)
            {
                return _players.Find(p => p.name == name);
            }
        }

        public sealed class ControllerHelper
        {
            private readonly Keyboard _keyboard = new Keyboard();
            private readonly Mouse _mouse = new Mouse();
            private readonly List<Joystick> _joysticks = new List<Joystick>();
            private readonly ConflictCheckingHelper _conflictChecking = new ConflictCheckingHelper();

            public Keyboard Keyboard
            {
                get { return _keyboard; }
            }

            public Mouse Mouse
            {
                get { return _mouse; }
            }

            /* The connected joysticks: none on this machine unless some are added. */
            public IList<Joystick> Joysticks
            {
                get { return _joysticks; }
            }

            public ConflictCheckingHelper conflictChecking
            {
                get { return _conflictChecking; }
            }

            internal Joystick FindJoystick(int joystickId)
            {
                return _joysticks.Find(j => j.id == joystickId);
            }

            /*
             * A binding conflicts with an existing one on the same controller (type and id) that
             * uses the same element: the same key and modifiers on the keyboard, otherwise the same
             * element id and kind, with overlapping ranges for axes. Only the checking player's maps
             * are searched unless checkOtherPlayers; disabled maps are skipped when skipDisabledMaps.
             */
            public sealed class ConflictCheckingHelper
            {
                public bool DoesElementAssignmentConflict(ElementAssignmentConflictCheck conflictCheck, bool skipDisabledMaps, bool checkOtherPlayers)
                {
                    return FindConflicts(conflictCheck, skipDisabledMaps, checkOtherPlayers).Count > 0;
                }

                public int RemoveElementAssignmentConflicts(ElementAssignmentConflictCheck conflictCheck, bool skipDisabledMaps, bool checkOtherPlayers)
                {
                    List<ActionElementMap> conflicts = FindConflicts(conflictCheck, skipDisabledMaps, checkOtherPlayers);
                    foreach (ActionElementMap conflict in conflicts)
                    {
                        conflict.controllerMap.DeleteElementMap(conflict.id);
                    }
                    return conflicts.Count;
                }

                private static List<ActionElementMap> FindConflicts(ElementAssignmentConflictCheck check, bool skipDisabledMaps, bool checkOtherPlayers)
                {
                    List<ActionElementMap> conflicts = new List<ActionElementMap>();
                    foreach (Player player in players.AllPlayers)
                    {
                        if (!checkOtherPlayers && player.id != check.playerId)
                        {
                            continue;
                        }
                        foreach (ControllerMap map in player.controllers.maps.GetMaps(check.controllerType, check.controllerId))
                        {
                            if (skipDisabledMaps && !map.enabled)
                            {
                                continue;
                            }
                            foreach (ActionElementMap elementMap in map.GetElementMaps())
                            {
                                if (elementMap.id != check.elementMapId && UsesSameElement(check, elementMap))
                                {
                                    conflicts.Add(elementMap);
                                }
                            }
                        }
                    }
                    return conflicts;
                }

                private static bool UsesSameElement(ElementAssignmentConflictCheck check, ActionElementMap elementMap)
                {
                    if (check.controllerType == ControllerType.Keyboard)
                    {
                        return elementMap.keyCode == check.keyboardKey && elementMap.modifierKeyFlags == check.modifierKeyFlags;
                    }
                    if (elementMap.elementType != check.elementType || elementMap.elementIdentifierId != check.elementIdentifierId)
                    {
                        return false;
                    }
                    if (check.elementType != ControllerElementType.Axis)
                    {
                        return true;
                    }
                    return check.axisRange == AxisRange.Full || elementMap.axisRange == AxisRange.Full || check.axisRange == elementMap.axisRange;
                }
            }
        }

        public sealed class MappingHelper
        {
            private readonly UserData _userData;

            internal MappingHelper(UserData userData)
            {
                _userData = userData;
            }

            public IList<InputMapCategory> MapCategories
            {
                get { return _userData.mapCategories.AsReadOnly(); }
            }

            public InputAction GetAction(int actionId)
            {
                return _userData.actions.Find(a => a.id == actionId);
            }

            public IList<InputCategory> ActionCategories
            {
                get { return _userData.actionCategories.AsReadOnly(); }
            }

            public IEnumerable<InputAction> ActionsInCategory(int categoryId)
            {
                return _userData.actions.FindAll(a => a.categoryId == categoryId);
            }

            public IList<InputLayout> MapLayouts(ControllerType controllerType)
            {
                List<InputLayout> layouts;
                switch (controllerType)
                {
                    case ControllerType.Mouse:
                        layouts = _userData.mouseLayouts;
                        break;
                    case ControllerType.Joystick:
                        layouts = _userData.joystickLayouts;
                        break;
                    default:
                        layouts = _userData.keyboardLayouts;
                        break;
                }
                return layouts.AsReadOnly();
            }

            internal InputAction GetAction(string actionName)
            {
                return _userData.actions.Find(a => a.name == actionName);
            }

            internal InputMapCategory GetMapCategory(string name)
            {
                return _userData.mapCategories.Find(c => c.name == name);
            }

            /* A category the definitions don't know counts as user-assignable. */
            internal bool IsUserAssignableMapCategory(int categoryId)
            {
                InputMapCategory category = _userData.mapCategories.Find(c => c.id == categoryId);
                return category == null || category.userAssignable;
            }
        }
    }
}
