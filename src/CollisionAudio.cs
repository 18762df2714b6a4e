/*
 * The sound of the local machine hitting something: each collision plays collisionEvent on the
 * machine, at most once every minInterval seconds.
 */
using Fabric;
using UnityEngine;

public sealed class CollisionAudio : MonoBehaviour
{
    public string collisionEvent = string.Empty;
    public float minInterval = 0.25f;

    float _lastPlayed = float.NegativeInfinity;

    void OnCollisionEnter(Collision collision)
    {
        if (Time.time - _lastPlayed < minInterval)
        {
            return;
        }
        _lastPlayed = Time.time;
        EventManager.Instance.PostEvent(collisionEvent, EventAction.PlaySound, null, gameObject);
    }
}
