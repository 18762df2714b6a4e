/*
 * Gathers the element maps with action ids 77 and 35 from a Rewired player's controller maps,
 * pairing each with the first map in its category. When routing, it assigns them to LeftControl
 * and C through the input save manager. CollectShortcutMaps must run first and replaces the stored
 * pairs on every call. Routing only happens for the pumpLockStep and game values fixed at
 * construction.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;

internal sealed class ShortcutRouter
{
    private uint pumpLockStep;
    private uint game;
    private InputSaveManager inputSaveManager;
    private Dictionary<ActionElementMap, ControllerMap> assignedKeyboardMaps = new Dictionary<ActionElementMap, ControllerMap>();

    public ShortcutRouter(InputSaveManager inputSaveManager, uint pumpLockStep, uint game)
    {
        this.inputSaveManager = inputSaveManager;
        this.pumpLockStep = pumpLockStep;
        this.game = game;
    }

    /// <summary>
    /// Does nothing unless pumpLockStep is 1 and game is 0. Otherwise it binds each map collected
    /// for action id 77 to LeftControl and each for id 35 to C, using the pairs from the last
    /// CollectShortcutMaps.
    /// </summary>
    public void RouteShortcuts(int controllerId, ControllerType controllerType)
    {
        if (pumpLockStep == 1u && game == 0u)
        {
            foreach (KeyValuePair<ActionElementMap, ControllerMap> entry in assignedKeyboardMaps)
            {
                if (entry.Key.actionId == 77)
                {
                    inputSaveManager.AssignKeyedElementMap(controllerId, controllerType, entry.Value, entry.Key, KeyCode.LeftControl);
                }
                else if (entry.Key.actionId == 35)
                {
                    inputSaveManager.AssignKeyedElementMap(controllerId, controllerType, entry.Value, entry.Key, KeyCode.C);
                }
            }
        }
    }

    /// <summary>
    /// Clears the previous pairs first. For each map of the controller, it keeps the element maps
    /// whose action id is 77 or 35 and pairs each with the first map of the same category; maps
    /// whose category has no first map are skipped.
    /// </summary>
    public void CollectShortcutMaps(Player player, int controllerId, ControllerType controllerType)
    {
        assignedKeyboardMaps.Clear();
        ControllerMap firstMap;
        ActionElementMap[] elementMaps;
        IEnumerable<ControllerMap> maps = player.controllers.maps.GetMaps(controllerType, controllerId);
        foreach (ControllerMap map in maps)
        {
            firstMap = player.controllers.maps.GetFirstMapInCategory(controllerType, controllerId, map.categoryId);
            if (firstMap != null)
            {
                elementMaps = map.GetElementMaps();
                if (elementMaps != null)
                {
                    foreach (ActionElementMap elementMap in elementMaps)
                    {
                        // An element map has a single action id, so at most one of these two
                        // branches adds it.
                        if (elementMap.actionId == 77)
                        {
                            assignedKeyboardMaps.Add(elementMap, firstMap);
                        }
                        if (elementMap.actionId == 35)
                        {
                            assignedKeyboardMaps.Add(elementMap, firstMap);
                        }
                    }
                }
            }
        }
    }
}
