/*
 * Gives the world position and rotation of a target's body by target type and player id.
 */
using UnityEngine;

internal interface ITargetTransformProvider
{
    Vector3 muv(TargetType type, int playerId);

    Quaternion mux(TargetType type, int playerId);
}
