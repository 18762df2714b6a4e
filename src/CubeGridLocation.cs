/*
 * Holds a Byte3 grid location for the GameObject it sits on.
 */
using UnityEngine;

public sealed class CubeGridLocation : MonoBehaviour
{
    public Byte3 gridLocation;
}
