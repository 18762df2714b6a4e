/*
 * Reads Rewired controller data for player 0 and turns it into name lists and maps for input
 * rebinding. The four name methods flatten mouse or joystick elements into display names.
 * BuildCategoryMaps walks the user-assignable categories from InputService. For each category,
 * GetActionsCountFor fetches the keyboard, mouse and joystick maps through GetMap and, for each
 * assignable action, calls a CreateActionData overload; that overload calls the matching
 * SetupAction once per controller type and appends the three results. ToRewiredType converts the
 * UI input type to a Rewired controller type.
 */
using Svelto.DataStructures;
using Rewired;
using System.Collections.Generic;

/// <summary>
/// Contain methods used to  return lists of input names used in-game.
/// </summary>
internal sealed class InputRebindingProvider
{
    public FasterList<string> GetMouseAxisNames()
    {
        // Every lookup in this class reads the first Rewired player only.
        Player player = ReInput.players.GetPlayer(0);
        FasterList<string> fList = new FasterList<string>();
        for (int i = 0; i < player.controllers.Mouse.AxisElementIdentifiers.Count; i++)
        {
            fList.Add(player.controllers.Mouse.AxisElementIdentifiers[i].name);
        }
        return fList;
    }
    public FasterList<string> GetMouseButtonNames()
    {
        Player player = ReInput.players.GetPlayer(0);
        FasterList<string> fList = new FasterList<string>();
        for (int i = 0; i < player.controllers.Mouse.ElementIdentifiers.Count; i++)
        {
            // Each axis element yields two names, one per direction, so the list can be longer
            // than ElementIdentifiers.Count; e.g. an axis named Wheel adds "Wheel (Negative)" then
            // "Wheel (Positive)".
            if (player.controllers.Mouse.ElementIdentifiers[i].elementType == ControllerElementType.Axis)
            {
                fList.Add(player.controllers.Mouse.ElementIdentifiers[i].name + " (Negative)");
                fList.Add(player.controllers.Mouse.ElementIdentifiers[i].name + " (Positive)");
            }
            else
            {
                fList.Add(player.controllers.Mouse.ElementIdentifiers[i].name);
            }
            
        }
        return fList;
    }

    public FasterList<string> GetJoystickAxisNames()
    {
        Player player = ReInput.players.GetPlayer(0);
        FasterList<string> fList = new FasterList<string>();
        // Names from every joystick of the player are concatenated in controller order without
        // de-duplication, so two identical pads list each axis twice.
        for (int i = 0; i < player.controllers.Joysticks.Count; i++)
        {
            for (int j = 0; j < player.controllers.Joysticks[i].AxisElementIdentifiers.Count; j++)
            {
                fList.Add(player.controllers.Joysticks[i].AxisElementIdentifiers[j].name);
            }
        }
        return fList;
    }

    public FasterList<string> GetJoystickButtonNames()
    {
        Player player = ReInput.players.GetPlayer(0);
        FasterList<string> fList = new FasterList<string>();
        for (int i = 0; i < player.controllers.Joysticks.Count; i++)
        {
            for (int j = 0; j < player.controllers.Joysticks[i].ElementIdentifiers.Count; j++)
            {
                if (player.controllers.Joysticks[i].ElementIdentifiers[j].elementType == ControllerElementType.Axis)
                {
                    fList.Add(player.controllers.Joysticks[i].ElementIdentifiers[j].name + " (Negative)");
                    fList.Add(player.controllers.Joysticks[i].ElementIdentifiers[j].name + " (Positive)");
                }
                else
                {
                    fList.Add(player.controllers.Joysticks[i].ElementIdentifiers[j].name);
                }
            }
        }
        return fList;
    }

    #region Mapping

    public Dictionary<int, ButtonActionMap> BuildCategoryMaps()
    {
        IList<InputCategory> collection = InputService.GetInstance().GetInputCategories();
        Dictionary<int, ButtonActionMap> dictionary = new Dictionary<int, ButtonActionMap>(collection.Count);
        foreach (InputCategory category in collection)
        {
            // Categories not marked userAssignable are left out of the dictionary entirely.
            if (!category.userAssignable) continue;

            ButtonActionMap map = GetActionsCountFor(category);
            // Dictionary.Add throws ArgumentException if two categories share an id.
            dictionary.Add(category.id, map);
        }
        return dictionary;
    }

    private ButtonActionMap GetActionsCountFor(InputCategory category)
    {
        ButtonActionMap btnActionMap = new ButtonActionMap();
        btnActionMap.catecoryId = category.id;
        btnActionMap.categoryName = category.descriptiveName;

        IEnumerable<InputAction> actions = InputService.GetInstance().GetActionsInCategory(category.id);

        // Any of these maps may be null when the player has no map of that type in the category;
        // SetupAction checks for that and still builds an entry.
        ControllerMap keyboardMap = GetMap(ControllerType.Keyboard, category.name);
        ControllerMap mouseMap = GetMap(ControllerType.Mouse, category.name);
        ControllerMap joyMap = GetMap(ControllerType.Joystick, category.name);

        foreach (InputAction action in actions)
        {
            if (!action.userAssignable) continue;
            bool isAxis = (action.type == InputActionType.Axis);
            // An axis with both pole names set becomes two rows, positive first then negative. An
            // axis missing either name, or any non-axis action, becomes one row.
            if (isAxis && action.negativeDescriptiveName != string.Empty && action.positiveDescriptiveName != string.Empty)
            {
                CreateActionData(ref btnActionMap, keyboardMap, mouseMap, joyMap, action, Pole.Positive);
                CreateActionData(ref btnActionMap, keyboardMap, mouseMap, joyMap, action, Pole.Negative);
            }
            else
            {
                CreateActionData(ref btnActionMap, keyboardMap, mouseMap, joyMap, action, isAxis);
            }
        }

        return btnActionMap;
    }

    private ControllerMap GetMap(ControllerType type, string cateogryname)
    {
        Player player = ReInput.players.GetPlayer(0);
        return player.controllers.maps.GetFirstMapInCategory(type, 0, cateogryname);
    }

    private void CreateActionData(ref ButtonActionMap button, ControllerMap kbMap, ControllerMap mouseMap, ControllerMap joyMap, InputAction action, bool isAxis)
    {
        ButtonReassignData kbData = SetupAction(kbMap, action, isAxis);
        ButtonReassignData mdata = SetupAction(mouseMap, action, isAxis);
        ButtonReassignData jdata = SetupAction(joyMap, action, isAxis);

        // Keys are the running count, so entries stay contiguous in keyboard, mouse, joystick
        // order per row. E.g. a button action gets keys 0, 1, 2, and a following split axis gets
        // 3, 4, 5 (positive) and 6, 7, 8 (negative), so key % 3 identifies the controller type.
        button.map.Add(button.map.Count, kbData);
        button.map.Add(button.map.Count, mdata);
        button.map.Add(button.map.Count, jdata);
    }

    private void CreateActionData(ref ButtonActionMap button, ControllerMap kbMap, ControllerMap mouseMap, ControllerMap joyMap, InputAction action, Pole pole)
    {
        ButtonReassignData kbData = SetupAction(kbMap, action, pole);
        ButtonReassignData mdata = SetupAction(mouseMap, action, pole);
        ButtonReassignData jdata = SetupAction(joyMap, action, pole);

        button.map.Add(button.map.Count, kbData);
        button.map.Add(button.map.Count, mdata);
        button.map.Add(button.map.Count, jdata);
    }

    private ButtonReassignData SetupAction(ControllerMap map, InputAction action, bool isAxis)
    {
        IEnumerable<ActionElementMap> eMap = null;
        if (map != null)
        {
            eMap = map.GetElementMapsWithAction(action.id);
        }
        // Always passes Pole.Positive, and isAxis carries whether the unsplit action is an axis;
        // with a null map the element list passed is null.
        return new ButtonReassignData(action.id, action.descriptiveName, Pole.Positive, eMap, map, action.type, isAxis);
    }

    private ButtonReassignData SetupAction(ControllerMap map, InputAction action, Pole pole)
    {
        IEnumerable<ActionElementMap> eMap = null;
        if (map != null)
        {
            eMap = map.GetElementMapsWithAction(action.id);
        }

        // Created even when map is null, so, unlike the bool overload, this passes an empty list
        // rather than null.
        FasterList<ActionElementMap> filteredMap = new FasterList<ActionElementMap>();
        string name;
        if (pole == Pole.Positive)
        {
            name = action.positiveDescriptiveName;
        }
        else
        {
            name = action.negativeDescriptiveName;
        }

        if (eMap != null)
        {
            foreach (var element in eMap)
            {
                // Keeps only bindings contributing to the requested direction, so the positive and
                // negative rows of one axis show separate bindings.
                if (element.axisContribution == pole)
                {
                    filteredMap.Add(element);
                }
            }
        }
        // isAxis is false because each row here already stands for a single direction.
        return new ButtonReassignData(action.id, name, pole, filteredMap, map, action.type, false);
    }

    #endregion

    #region Converters

    public static ControllerType ToRewiredType(InputAssignmentButton.InputType inputType)
    {
        switch(inputType)
        {
            case InputAssignmentButton.InputType.Keyboard: return ControllerType.Keyboard;
            case InputAssignmentButton.InputType.Mouse: return ControllerType.Mouse;
            case InputAssignmentButton.InputType.Joypad: return ControllerType.Joystick;
        }
        // Any InputType not matched above falls back to Keyboard.
        return ControllerType.Keyboard;
    }

    #endregion
}
