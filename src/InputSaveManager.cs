/*
 * Saves and restores Rewired input settings in an XML file named from the session's user id.
 * Saving writes a version, every player's controller maps and every joystick's calibration as key
 * and data entry pairs. Loading finds each entry again by rebuilding the same key from live
 * players and controllers, so the save-side and load-side key builders must stay in step. Loaded
 * maps are read into a template player first and then copied binding by binding onto the real
 * player. Conflicting assignments are removed, and a ShortcutRouter collects and re-routes
 * shortcut bindings around the copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Rewired;
using UnityEngine;

internal sealed class InputSaveManager : IInputSaveManager {
    /// <summary>
    /// Version read from the loaded file; stays 0 when the file has no version element or its text
    /// does not parse.
    /// </summary>
    private uint storageVersion;
    /// <summary>
    /// Created anew on each load. ApplyMaps depends on it, so ApplyMaps can only run after
    /// ApplyDocument has set it.
    /// </summary>
    private ShortcutRouter shortcutRouter;

    public InputSaveManager() {
    }

    /// <summary>
    /// The file name is built from the current user id, so each user id has its own file.
    /// </summary>
    private string GetFilePath() {
        return PlayerIOSession.GetInstance().GetUserId() + StringResolver.ResolveString(85288302);
    }

    public void Save() {
        string path = GetFilePath();
        XmlDocument document = BuildDocument();
        // BuildDocument returns null after logging any error; in that case the existing file is
        // left as it was.
        if (document != null) {
            document.Save(path);
        }
    }

    public void Load() {
        string path = GetFilePath();
        if (File.Exists(path) == false) {
            return;
        }

        XmlDocument document = new XmlDocument();
        // With no resolver, the parser does not fetch external resources that the file refers to.
        document.XmlResolver = null;
        document.Load(path);

        ApplyDocument(document);
    }

    public void Delete() {
        string path = GetFilePath();
        if (File.Exists(path)) {
            File.Delete(path);
        }
    }

    private XmlDocument BuildDocument() {
        try {
            XmlDocument document = new XmlDocument();
            XmlNode root = document.CreateElement(StringResolver.ResolveString(85288210));
            XmlNode versionNode = document.CreateElement(StringResolver.ResolveString(85288201));
            // The version written is the same constant 2 that ApplyDocument passes to the
            // ShortcutRouter as the current version.
            versionNode.InnerText = 2u.ToString();
            root.AppendChild(versionNode);
            XmlNode playersNode = document.CreateElement(StringResolver.ResolveString(85288251));
            IList<Player> players = ReInput.players.AllPlayers;
            for (int i = 0; i < players.Count; i++) {
                Player player = players[i];
                XmlNode playerNode = document.CreateElement(StringResolver.ResolveString(85288245));
                string playerKey = this.GetPlayerKey(player);
                XmlNode idNode = document.CreateElement(StringResolver.ResolveString(85288230));
                idNode.InnerText = playerKey;
                playerNode.AppendChild(idNode);
                // Every player is written, including the ones ApplyDocument skips on load.
                PlayerSaveData saveData = player.GetSaveData(true);
                XmlNode mapsNode = document.CreateElement(StringResolver.ResolveString(85288401));
                foreach (ControllerMapSaveData mapData in saveData.AllControllerMapSaveData) {
                    XmlNode mapNode = document.CreateElement(StringResolver.ResolveString(85288442));
                    string mapKey = this.GetMapKey(player, mapData);
                    string mapXml = mapData.map.ToXmlString();
                    AppendEntry(document, mapNode, mapKey, mapXml);
                    mapsNode.AppendChild(mapNode);
                }
                playerNode.AppendChild(mapsNode);
                playersNode.AppendChild(playerNode);
            }
            root.AppendChild(playersNode);
            XmlNode calibrationsNode = document.CreateElement(StringResolver.ResolveString(85288430));
            foreach (Joystick joystick in ReInput.controllers.Joysticks) {
                XmlNode calibrationNode = document.CreateElement(StringResolver.ResolveString(85288350));
                JoystickCalibrationMapSaveData calibrationData = joystick.GetCalibrationMapSaveData();
                string calibrationKey = this.GetCalibrationKey(calibrationData);
                string calibrationXml = calibrationData.map.ToXmlString();
                AppendEntry(document, calibrationNode, calibrationKey, calibrationXml);
                calibrationsNode.AppendChild(calibrationNode);
            }
            root.AppendChild(calibrationsNode);
            document.AppendChild(root);
            return document;
        } catch (Exception exception) {
            Utility.Console.LogError(exception);
            return null;
        }
    }

    private static void AppendEntry(XmlDocument document, XmlNode parent, string key, string data) {
        // Each entry is a key element followed by a data element, both appended under parent.
        // FindEntryData finds the parent by its key child and reads the data child.
        XmlNode keyNode = document.CreateElement(StringResolver.ResolveString(85288329));
        keyNode.InnerText = key;
        parent.AppendChild(keyNode);
        XmlNode dataNode = document.CreateElement(StringResolver.ResolveString(85307996));
        dataNode.InnerText = data;
        parent.AppendChild(dataNode);
    }

    private void ApplyDocument(XmlDocument document) {
        try {
            IList<Player> players = ReInput.players.AllPlayers;
            XmlNode root = document.SelectSingleNode(StringResolver.ResolveString(85288210));
            // Reset before parsing so a missing version counts as 0. uint.TryParse also writes 0
            // when the text does not parse.
            this.storageVersion = 0u;
            XmlNode versionNode = root.SelectSingleNode(StringResolver.ResolveString(85288201));
            if (versionNode != null) {
                uint.TryParse(versionNode.InnerText, out this.storageVersion);
            }
            this.shortcutRouter = new ShortcutRouter(this, 2u, this.storageVersion);
            XmlNode playersNode = root.SelectSingleNode(StringResolver.ResolveString(85288251));
            for (int i = 0; i < players.Count; i++) {
                Player player = players[i];
                // One of the two skipped names is resolved from the same id ApplyMaps uses for its
                // template player, so that scratch player is never loaded from the file.
                if ((string.CompareOrdinal(player.name, StringResolver.ResolveString(85304097)) == 0) || (string.CompareOrdinal(player.name, StringResolver.ResolveString(85288327)) == 0)) {
                    continue;
                }
                string playerKey = this.GetPlayerKey(player);
                // Players with no saved element keep their current maps.
                XmlNode playerNode = playersNode.SelectSingleNode(StringResolver.ResolveString(85288370) + playerKey + StringResolver.ResolveString(85288022));
                if (playerNode == null) {
                    continue;
                }
                XmlNode mapsNode = playerNode.SelectSingleNode(StringResolver.ResolveString(85288401));
                // Maps for every controller of this player are read before any are applied.
                List<string> keyboardMaps = this.LoadMapXml(player, true, ControllerType.Keyboard, ReInput.controllers.Keyboard, mapsNode);
                List<string> mouseMaps = this.LoadMapXml(player, true, ControllerType.Mouse, ReInput.controllers.Mouse, mapsNode);
                List<List<string>> joystickMaps = new List<List<string>>();
                foreach (Joystick joystick in player.controllers.Joysticks) {
                    List<string> maps = this.LoadMapXml(player, true, ControllerType.Joystick, joystick, mapsNode);
                    joystickMaps.Add(maps);
                }
                // Applied in the order keyboard, joysticks, mouse. Keyboard and mouse use
                // controller id 0 and each joystick its own id. joystickMaps is indexed in the
                // same enumeration order that was used when loading.
                this.ApplyMaps(player, 0, ControllerType.Keyboard, keyboardMaps);
                int joystickIndex = 0;
                foreach (Joystick joystick in player.controllers.Joysticks) {
                    this.ApplyMaps(player, joystick.id, ControllerType.Joystick, joystickMaps[joystickIndex]);
                    joystickIndex++;
                }
                this.ApplyMaps(player, 0, ControllerType.Mouse, mouseMaps);
            }
            // Calibration import runs for every connected joystick. When no entry matches,
            // FindEntryData yields an empty string, which is passed on as is.
            XmlNode calibrationsNode = root.SelectSingleNode(StringResolver.ResolveString(85288430));
            foreach (Joystick joystick in ReInput.controllers.Joysticks) {
                string calibrationKey = this.GetJoystickCalibrationKey(joystick);
                string calibrationXml = FindEntryData(calibrationsNode, StringResolver.ResolveString(85288350), calibrationKey);
                joystick.ImportCalibrationMapFromXmlString(calibrationXml);
            }
        } catch (Exception exception) {
            Utility.Console.LogError(exception);
        }
    }

    /// <summary>
    /// Uses the template player as scratch space: its maps for this controller type are replaced by
    /// the saved XML. Each loaded map is matched to the target player's first map in the same
    /// category, and the template is cleared again at the end. Shortcut maps are collected before
    /// the copy and routed after it.
    /// </summary>
    private void ApplyMaps(Player player, int controllerId, ControllerType controllerType, List<string> mapXml) {
        Player templatePlayer = ReInput.players.GetPlayer(StringResolver.ResolveString(85288327));
        this.shortcutRouter.CollectShortcutMaps(player, controllerId, controllerType);
        templatePlayer.controllers.maps.ClearMaps(controllerType, true);
        templatePlayer.controllers.maps.AddMapsFromXml(controllerType, controllerId, mapXml);
        IEnumerable<ControllerMap> loadedMaps = templatePlayer.controllers.maps.GetMaps(controllerType, controllerId);
        foreach (ControllerMap loadedMap in loadedMaps) {
            ControllerMap targetMap = player.controllers.maps.GetFirstMapInCategory(controllerType, controllerId, loadedMap.categoryId);
            if (targetMap == null) {
                continue;
            }
            ActionElementMap[] elementMaps = loadedMap.GetElementMaps();
            if (elementMaps != null) {
                foreach (ActionElementMap elementMap in elementMaps) {
                    InputAction action = ReInput.mapping.GetAction(elementMap.actionId);
                    // Bindings for unknown actions, or for actions not assignable by the user, are
                    // left out, so only user-assignable bindings reach the target map.
                    if ((action == null) || action.userAssignable == false) {
                        continue;
                    }
                    this.AssignElementMap(controllerId, controllerType, targetMap, elementMap);
                }
            }
        }
        this.shortcutRouter.RouteShortcuts(controllerId, controllerType);
        templatePlayer.controllers.maps.ClearAllMaps(true);
    }

    public void AssignElementMap(int controllerId, Rewired.ControllerType controllerType, ControllerMap map, ActionElementMap elementMap) {
        // The conflict check carries every field of the saved binding and drives both conflict
        // removal and the final assignment.
        ElementAssignmentConflictCheck conflictCheck = new ElementAssignmentConflictCheck(0, controllerType, controllerId, map.id, elementMap.elementType, elementMap.elementIdentifierId, elementMap.axisRange, elementMap.keyCode, elementMap.modifierKeyFlags, elementMap.actionId, elementMap.axisContribution, elementMap.invert);
        this.RemoveExistingMaps(elementMap, map);
        this.ResolveConflicts(conflictCheck);
        map.ReplaceOrCreateElementMap(conflictCheck.ToElementAssignment());
    }

    public void AssignKeyedElementMap(int controllerId, Rewired.ControllerType controllerType, ControllerMap map, ActionElementMap elementMap, KeyCode keyCode) {
        // Same as AssignElementMap, except the key code comes from the caller instead of the saved
        // binding.
        ElementAssignmentConflictCheck conflictCheck = new ElementAssignmentConflictCheck(0, controllerType, controllerId, map.id, elementMap.elementType, elementMap.elementIdentifierId, elementMap.axisRange, keyCode, elementMap.modifierKeyFlags, elementMap.actionId, elementMap.axisContribution, elementMap.invert);
        this.RemoveExistingMaps(elementMap, map);
        this.ResolveConflicts(conflictCheck);
        map.ReplaceOrCreateElementMap(conflictCheck.ToElementAssignment());
    }

    /// <summary>
    /// Only bindings of the same action with the same axis contribution are deleted. For example,
    /// assigning a new positive binding keeps the action's existing negative one.
    /// </summary>
    private void RemoveExistingMaps(ActionElementMap elementMap, ControllerMap map) {
        ActionElementMap[] existingMaps = map.GetElementMapsWithAction(elementMap.actionId);
        if (existingMaps != null) {
            foreach (ActionElementMap existingMap in existingMaps) {
                if (existingMap.axisContribution == elementMap.axisContribution) {
                    map.DeleteElementMap(existingMap.id);
                }
            }
        }
    }

    private void ResolveConflicts(ElementAssignmentConflictCheck conflictCheck) {
        if (ReInput.controllers.conflictChecking.DoesElementAssignmentConflict(conflictCheck, true, false)) {
            ReInput.controllers.conflictChecking.RemoveElementAssignmentConflicts(conflictCheck, true, false);
        }
    }

    /// <summary>
    /// Returns the text of the data child under the entry whose element name and key match, or an
    /// empty string when none matches. Callers treat an empty result as nothing saved.
    /// </summary>
    private static string FindEntryData(XmlNode parent, string elementName, string key) {
        string query = StringResolver.ResolveString(85288015) + elementName + StringResolver.ResolveString(85288050) + key + StringResolver.ResolveString(85288022);
        XmlNode entryNode = parent.SelectSingleNode(query);
        if (entryNode == null) {
            return string.Empty;
        }
        XmlNode dataNode = entryNode.SelectSingleNode(StringResolver.ResolveString(85307996));
        return dataNode.InnerText;
    }

    /// <summary>
    /// Builds the key from save data. GetControllerMapKey builds it from a live controller using
    /// the same pieces in the same order, and loading finds a map only while the two agree. The
    /// joystick hardware type GUID is appended only for joystick maps.
    /// </summary>
    private string GetMapKey(Player player, ControllerMapSaveData mapData) {
        string key = this.GetPlayerKey(player);
        key += StringResolver.ResolveString(85287940);
        key = key + StringResolver.ResolveString(85287974) + mapData.mapTypeString;
        string prefix = key;
        key = prefix + StringResolver.ResolveString(85288140) + mapData.map.categoryId + StringResolver.ResolveString(85288179) + mapData.map.layoutId;
        key = key + StringResolver.ResolveString(85288160) + mapData.controllerHardwareIdentifier;
        if (mapData.mapType == typeof(JoystickMap)) {
            key = key + StringResolver.ResolveString(85288079) + ((JoystickMapSaveData) mapData).joystickHardwareTypeGuid.ToString();
        }
        return key;
    }

    /// <summary>
    /// Save-side calibration key. GetJoystickCalibrationKey is its load-side counterpart and has to
    /// produce the same string for the same joystick.
    /// </summary>
    private string GetCalibrationKey(JoystickCalibrationMapSaveData calibrationData) {
        string key = string.Empty;
        key += StringResolver.ResolveString(85288112);
        key = key + StringResolver.ResolveString(85288787) + calibrationData.controllerType.ToString();
        key = key + StringResolver.ResolveString(85288160) + calibrationData.hardwareIdentifier;
        key = key + StringResolver.ResolveString(85288079) + calibrationData.joystickHardwareTypeGuid.ToString();
        return key;
    }

    /// <summary>
    /// Collects saved XML for every user-assignable category (every call here passes true) crossed
    /// with every layout of the controller type. Combinations with no stored entry are skipped, so
    /// the list may be empty.
    /// </summary>
    private List<string> LoadMapXml(Player player, bool userAssignableOnly, ControllerType controllerType, Controller controller, XmlNode mapsNode) {
        List<string> result = new List<string>();
        IList<InputMapCategory> categories = ReInput.mapping.MapCategories;
        for (int i = 0; i < categories.Count; i++) {
            InputMapCategory category = categories[i];
            if (userAssignableOnly && (category.userAssignable == false)) {
                continue;
            }
            IList<InputLayout> layouts = ReInput.mapping.MapLayouts(controllerType);
            for (int j = 0; j < layouts.Count; j++) {
                InputLayout layout = layouts[j];
                string key = this.GetControllerMapKey(player, controllerType, category.id, layout.id, controller);
                string mapXml = FindEntryData(mapsNode, StringResolver.ResolveString(85288442), key);
                if (mapXml == string.Empty) {
                    continue;
                }
                result.Add(mapXml);
            }
        }
        return result;
    }

    private string GetControllerMapKey(Player player, ControllerType controllerType, int categoryId, int layoutId, Controller controller) {
        string key = this.GetPlayerKey(player);
        key += StringResolver.ResolveString(85287940);
        key = key + StringResolver.ResolveString(85287974) + controller.mapTypeString;
        string prefix = key;
        key = prefix + StringResolver.ResolveString(85288140) + categoryId + StringResolver.ResolveString(85288179) + layoutId;
        key = key + StringResolver.ResolveString(85288160) + controller.hardwareIdentifier;
        if (controllerType == ControllerType.Joystick) {
            Joystick joystick = (Joystick) controller;
            key = key + StringResolver.ResolveString(85288079) + joystick.hardwareTypeGuid.ToString();
        }
        return key;
    }

    private string GetJoystickCalibrationKey(Joystick joystick) {
        string key = string.Empty;
        key += StringResolver.ResolveString(85288112);
        key = key + StringResolver.ResolveString(85288787) + joystick.type.ToString();
        key = key + StringResolver.ResolveString(85288160) + joystick.hardwareIdentifier;
        string prefix = key;
        key = prefix + StringResolver.ResolveString(85288079) + joystick.hardwareTypeGuid.ToString();
        return key;
    }

    /// <summary>
    /// Every key starts from the player's name, so renaming a player makes its saved entries
    /// unreachable.
    /// </summary>
    private string GetPlayerKey(Player player) {
        return StringResolver.ResolveString(85288826) + player.name;
    }
}
