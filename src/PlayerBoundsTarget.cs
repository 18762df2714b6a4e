/*
 * A player target kept by PlayerBoundsChecker: the local bounding box of its cubes (minimum and
 * maximum corners) and whether it still counts.
 */
using UnityEngine;

internal sealed class PlayerBoundsTarget
{
    public Vector3[] boundingBox;

    public bool isActive = true;
}
