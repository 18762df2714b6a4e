/*
 * The moving body a path follower steers: its radius (GetRadius), its current speed (GetSpeed) and its
 * half extents (GetExtents), whose height is the height it keeps above the ground.
 */
using UnityEngine;

internal interface IPathFollowerBody
{
    float GetRadius();
    float GetSpeed();
    Vector3 GetExtents();
}
