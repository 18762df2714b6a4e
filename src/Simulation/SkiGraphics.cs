/*
 * The visible ski: turns its steering node to the steer angle it is given.
 */
using UnityEngine;

namespace Simulation
{
    public sealed class SkiGraphics : MonoBehaviour
    {
        public Transform steeringNode;

        public float steerAngle;

        void Update()
        {
            if (steeringNode != null)
            {
                steeringNode.localRotation = Quaternion.AngleAxis(steerAngle, Vector3.up);
            }
        }
    }
}
