/*
 * Finds the garage's repair station, where the repair display is placed; none gives null.
 */
using UnityEngine;

internal interface RepairStationLocator
{
    Transform GetRepairStation();
}
