/* Stand-in for the engine's Collision and ContactPoint: what a collision message would carry.
   Nothing collides here, so the engine never makes one. */
namespace UnityEngine
{
    public class Collision
    {
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];

        public Collider collider { get; set; }

        public Vector3 relativeVelocity { get; set; }

        public Rigidbody rigidbody
        {
            get { return collider == null ? null : collider.attachedRigidbody; }
        }

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }

        public GameObject gameObject
        {
            get { return collider == null ? null : collider.gameObject; }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public Collider thisCollider { get; set; }

        public Collider otherCollider { get; set; }
    }
}
