/*
 * Marks the mothership's launcher: its position and forward direction are what
 * LauncherProximityEngine checks the chairs against (a chair too near, or far but in front of it,
 * shows the board restriction notice).
 */
using Svelto.ES.Legacy;
using UnityEngine;

public sealed class CubeLauncher : MonoBehaviour, IComponent
{
}
