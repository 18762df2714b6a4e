/*
 * The game's input, read through Rewired's first player: whether an action's button went down or
 * up this frame, an action's axis, a raw key, and the action categories with their actions, for
 * the controls screen to list.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;

internal sealed class InputService
{
    static InputService _instance;

    public static InputService GetInstance()
    {
        if (_instance == null)
        {
            _instance = new InputService();
        }
        return _instance;
    }

    public bool GetButtonDown(string actionName)
    {
        return ReInput.players.GetPlayer(0).GetButtonDown(actionName);
    }

    public bool GetButtonUp(string actionName)
    {
        return ReInput.players.GetPlayer(0).GetButtonUp(actionName);
    }

    public float GetAxis(string actionName)
    {
        return ReInput.players.GetPlayer(0).GetAxis(actionName);
    }

    public bool GetKey(KeyCode key)
    {
        return Input.GetKey(key);
    }

    public IList<InputCategory> GetInputCategories()
    {
        return ReInput.mapping.ActionCategories;
    }

    public IEnumerable<InputAction> GetActionsInCategory(int categoryId)
    {
        return ReInput.mapping.ActionsInCategory(categoryId);
    }
}
