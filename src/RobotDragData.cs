/*
 * The scene's settings for dragging a robot around in the garage's preview, found in the scene
 * and cached once.
 */
using UnityEngine;

internal sealed class RobotDragData : MonoBehaviour
{
}
