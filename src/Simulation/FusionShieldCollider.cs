/*
 * A fusion shield's collision volume as healing code sees it: the center and radius taken from
 * the collider set in the inspector.
 */
using UnityEngine;

namespace Simulation
{
    public sealed class FusionShieldCollider
    {
        public Vector3 center;

        public float radius;

        public FusionShieldCollider(Vector3 center, float radius)
        {
            this.center = center;
            this.radius = radius;
        }
    }
}
