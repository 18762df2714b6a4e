/* Stand-in for the engine's Rigidbody: keeps its mass, velocities and settings. There is no
   physics step: forces change the velocity at once (an impulse or velocity change fully, a force
   or acceleration by one fixed step) and nothing moves by itself. Position and rotation are the
   transform's; MovePosition and MoveRotation set them at once. */
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        float massValue = 1f;

        public float mass
        {
            get { return massValue; }
            set { massValue = value > 1E-07f ? value : 1E-07f; }
        }

        public Vector3 velocity { get; set; }

        public Vector3 angularVelocity { get; set; }

        public float drag { get; set; }

        public float angularDrag { get; set; } = 0.05f;

        public bool useGravity { get; set; } = true;

        public bool isKinematic { get; set; }

        public RigidbodyConstraints constraints { get; set; }

        public CollisionDetectionMode collisionDetectionMode { get; set; }

        public Vector3 centerOfMass { get; set; }

        public Vector3 inertiaTensor { get; set; } = Vector3.one;

        public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public Vector3 worldCenterOfMass
        {
            get { return transform.TransformPoint(centerOfMass); }
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += VelocityChange(force, mode);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            AddForce(force, ForceMode.Force);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
        }

        public void AddTorque(Vector3 torque)
        {
            AddTorque(torque, ForceMode.Force);
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity += VelocityChange(torque, mode);
        }

        Vector3 VelocityChange(Vector3 amount, ForceMode mode)
        {
            if (isKinematic)
            {
                return Vector3.zero;
            }
            switch (mode)
            {
                case ForceMode.Impulse:
                    return amount / massValue;
                case ForceMode.VelocityChange:
                    return amount;
                case ForceMode.Acceleration:
                    return amount * Time.fixedDeltaTime;
                default:
                    return amount / massValue * Time.fixedDeltaTime;
            }
        }
    }
}
