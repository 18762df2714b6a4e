/*
 * The controls screen's view: one row per action (or per pole of a two-sided axis), made from the
 * row template, with the action's name and what the keyboard, the mouse and the joypad bind to it.
 * It hands itself to the OptionsScreen once its dependencies are in and starts hidden.
 * A row's keyboard button starts rebinding that action; SettingsOk saves, SettingsCancel closes,
 * and ResetSlider drops the saved bindings.
 */
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.SignalChain;
using UnityEngine;

internal sealed class ControlsScreen : MonoBehaviour, ComponentBase2, IChainListener
{
    public InputAssignmentRow rowTemplate;
    public Transform rowParent;

    readonly List<InputAssignmentRow> _rows = new List<InputAssignmentRow>();
    bool _isActive;

    [Inject]
    internal OptionsScreen Controller { private get; set; }

    public void OnDependenciesInjected()
    {
        Controller.SetScreen(this);
        rowTemplate.gameObject.SetActive(false);
        Hide();
    }

    public void Show()
    {
        _isActive = true;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        _isActive = false;
        gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        return _isActive;
    }

    public IList<InputAssignmentRow> GetRows()
    {
        return _rows;
    }

    public void SetRows(Dictionary<int, ButtonActionMap> categories)
    {
        for (int i = 0; i < _rows.Count; i++)
        {
            Destroy(_rows[i].gameObject);
        }
        _rows.Clear();
        foreach (ButtonActionMap category in categories.Values)
        {
            for (int i = 0; i + 2 < category.map.Count; i += 3)
            {
                AddRow(category.map[i], category.map[i + 1], category.map[i + 2]);
            }
        }
    }

    public void Listen(object message)
    {
        if (!(message is ButtonType))
        {
            return;
        }
        switch ((ButtonType)message)
        {
            case ButtonType.SettingsOk:
                Controller.Save();
                break;
            case ButtonType.SettingsCancel:
                Controller.Leave();
                break;
            case ButtonType.ResetSlider:
                Controller.Reset();
                break;
        }
    }

    void AddRow(ButtonReassignData keyboard, ButtonReassignData mouse, ButtonReassignData joypad)
    {
        InputAssignmentRow row = Instantiate(rowTemplate);
        row.transform.parent = rowParent;
        row.gameObject.SetActive(true);
        row.actionName.text = keyboard.actionName;
        row.keyboard.label.text = keyboard.elementMaps.Count > 0 ? keyboard.elementMaps[0].keyCode.ToString() : string.Empty;
        row.keyboard.onClicked = button => Controller.StartRebinding(keyboard);
        row.mouseAxis.list.value = Describe(mouse);
        row.joypadAxis.list.value = Describe(joypad);
        _rows.Add(row);
    }

    static string Describe(ButtonReassignData entry)
    {
        return entry.elementMaps.Count > 0 ? entry.elementMaps[0].elementIdentifierId.ToString() : string.Empty;
    }
}
