/*
 * Switches the colliders of cube objects on and off (SetCollidersEnabled): the placement checks
 * turn off a cube that touches another one until the contact is gone. A cube that leaves the robot
 * is forgotten, and a cube that joins it starts with its colliders on.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class TimerEngine
{
    readonly HashSet<GameObject> switchedOff = new HashSet<GameObject>();

    [Inject]
    internal ChunkStorage Cubes { private get; set; }

    public void SetCollidersEnabled(GameObject cube, bool enable)
    {
        Collider[] colliders = cube.GetComponentsInChildren<Collider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = enable;
        }
        if (enable)
        {
            switchedOff.Remove(cube);
        }
        else
        {
            switchedOff.Add(cube);
        }
    }

    public void OnCubeAdded(CubeData cube)
    {
        GameObject cubeObject = Cubes.GetCubeObject(cube.gridPosition);
        if (cubeObject != null && switchedOff.Contains(cubeObject))
        {
            SetCollidersEnabled(cubeObject, true);
        }
    }

    public void OnCubeRemoved(CubeData cube)
    {
        switchedOff.RemoveWhere(cubeObject => cubeObject == null || !cubeObject.activeSelf);
    }
}
