/* Stand-in for the engine's WheelCollider and its value types (WheelHit, WheelFrictionCurve,
   JointSpring): the wheel keeps its torques, friction and suspension; with no physics it never
   touches the ground and does not turn. */
namespace UnityEngine
{
    public sealed class WheelCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        public float suspensionDistance { get; set; } = 0.3f;

        public JointSpring suspensionSpring { get; set; }

        public WheelFrictionCurve forwardFriction { get; set; }

        public WheelFrictionCurve sidewaysFriction { get; set; }

        public float motorTorque { get; set; }

        public float brakeTorque { get; set; }

        public float steerAngle { get; set; }

        public float rpm
        {
            get { return 0f; }
        }

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            return false;
        }
    }

    public struct WheelHit
    {
        public Collider collider { get; set; }

        public float forwardSlip { get; set; }

        public float sidewaysSlip { get; set; }
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip { get; set; }

        public float extremumValue { get; set; }

        public float asymptoteSlip { get; set; }

        public float asymptoteValue { get; set; }

        public float stiffness { get; set; }
    }

    public struct JointSpring
    {
        public float targetPosition;
    }
}
