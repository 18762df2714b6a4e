/* Stand-in for the engine's joints: plain components that keep the body they connect. */
namespace UnityEngine
{
    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
    }

    public class HingeJoint : Joint
    {
    }
}
