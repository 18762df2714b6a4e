/*
 * Raises OnCollisionDetected whenever this object's collider starts a collision or a trigger
 * contact. Both kinds of contact share the one event.
 */
using System;
using UnityEngine;

namespace Simulation
{
    //Has to be put on an object with the collider
    public class AlignmentRectifierCollisionDetection : MonoBehaviour
    {
        /// <summary>
        /// The empty default handler lets the event be raised with no subscribers.
        /// </summary>
        public event Action OnCollisionDetected = delegate { };

        void OnCollisionEnter(Collision collision)
        {
            OnCollisionDetected();
        }

        void OnTriggerEnter(Collider collider)
        {
            OnCollisionDetected();
        }
    }
}
