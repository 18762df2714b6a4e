/*
 * On the local machine: when it is taken out of play (to be teleported or respawned) its body
 * stops, so that it comes back at rest.
 */
using UnityEngine;

public sealed class LocallyControlTeleportAway : MonoBehaviour
{
    void OnDisable()
    {
        Rigidbody body = GetComponentInChildren<Rigidbody>();
        if (body != null)
        {
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
        }
    }
}
