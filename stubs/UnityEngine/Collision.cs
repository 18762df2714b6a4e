/* Stand-in for the engine's Collision and ContactPoint: what a collision message would carry.
   Nothing collides here, so the engine never makes one. */
namespace UnityEngine
{
    public class Collision
    {
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];

        public Collider collider { get; set; }

        public GameObject gameObject
        {
            get { return collider == null ? null : collider.gameObject; }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }

        public Collider otherCollider { get; set; }
    }
}
