/*
 * The camera's damage overlay effect. ImageEffectsQualitySetter turns it on or off with the
 * quality level; the overlay's look is art that is not part of the scripts.
 */
using UnityEngine;

public sealed class OverlayEffectController : MonoBehaviour
{
}
