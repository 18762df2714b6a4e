/*
 * The moving body a path follower steers: its radius (lgg), its current speed (lgh) and its
 * half extents (lgi), whose height is the height it keeps above the ground.
 */
using UnityEngine;

internal interface IPathFollowerBody
{
    float lgg();
    float lgh();
    Vector3 lgi();
}
