/*
 * Lets a part of another player's machine that the game server moves fall under physics once it
 * hits something: its body stops being kinematic.
 */
using UnityEngine;

internal sealed class EnablePhysicsOnCollision : MonoBehaviour
{
    void OnCollisionEnter(Collision collision)
    {
        Rigidbody body = GetComponentInParent<Rigidbody>();
        if (body != null)
        {
            body.isKinematic = false;
        }
    }
}
