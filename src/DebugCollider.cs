/*
 * The gizmo callback here draws nothing.
 */
using UnityEngine;

public sealed class DebugCollider : MonoBehaviour
{
  private void OnDrawGizmos()
  {
  }
}
