/*
 * Gives a player's machine centre offset (the local point its body turns about) by player id.
 */
using UnityEngine;

internal interface IMachineCenterProvider
{
    Vector3 lzm(int playerId);
}
