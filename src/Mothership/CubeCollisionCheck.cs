/*
 * Sits on every cube object in the garage and tells the contact tracker (handed over by SetContactTracker)
 * when the cube's colliders touch another cube's.
 */
using UnityEngine;

namespace Mothership
{
    internal sealed class CubeCollisionCheck : MonoBehaviour
    {
        CubeContactTracker tracker;

        public void SetContactTracker(CubeContactTracker contactTracker)
        {
            tracker = contactTracker;
        }

        void OnTriggerEnter(Collider other)
        {
            if (tracker != null && other.GetComponentInParent<CubeCollisionCheck>() != null)
            {
                tracker.AddContact(gameObject, other.GetComponentInParent<CubeCollisionCheck>().gameObject);
            }
        }
    }
}
