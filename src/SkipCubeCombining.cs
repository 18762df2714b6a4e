/*
 * Empty MonoBehaviour, so attaching it as a component is all it provides.
 */
using UnityEngine;

public class SkipCubeCombining : MonoBehaviour
{
}
