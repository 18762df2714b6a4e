/*
 * The garage's repair station: it keeps the station's display and the listeners of the robot
 * entering and leaving the station, and of the station's display being activated and deactivated.
 * It is active while its display is up.
 */
using System;
using UnityEngine;

internal sealed class IdleEngine
{
    MonoBehaviour _display;
    Action _onEntered = delegate { };
    Action _onLeft = delegate { };
    Action _onActivated = delegate { };
    Action _onDeactivated = delegate { };

    public void SetRepairDisplay(MonoBehaviour display)
    {
        _display = display;
    }

    public bool IsActive()
    {
        return _display != null && _display.gameObject.activeSelf;
    }

    public void AddRepairStationEnteredListener(Action listener)
    {
        _onEntered += listener;
    }

    public void RemoveRepairStationEnteredListener(Action listener)
    {
        _onEntered -= listener;
    }

    public void AddRepairStationLeftListener(Action listener)
    {
        _onLeft += listener;
    }

    public void RemoveRepairStationLeftListener(Action listener)
    {
        _onLeft -= listener;
    }

    public void AddOnActivated(Action listener)
    {
        _onActivated += listener;
    }

    public void RemoveOnActivated(Action listener)
    {
        _onActivated -= listener;
    }

    public void AddOnDeactivated(Action listener)
    {
        _onDeactivated += listener;
    }

    public void RemoveOnDeactivated(Action listener)
    {
        _onDeactivated -= listener;
    }
}
