/*
 * Sits on every cube object: the cube's mass, the object a battle builds in its place
 * (simulationCube), and whether the cube has been damaged.
 */
using UnityEngine;

internal sealed class CubeInstance : MonoBehaviour
{
    public GameObject simulationCube;
    public float mass = 1f;
    public bool damaged;

    public float DisplayedMass
    {
        get { return mass; }
    }

    public void Init(CubeInstance source)
    {
        simulationCube = source.simulationCube;
        mass = source.mass;
    }

    public void MarkDamaged()
    {
        damaged = true;
    }
}
