/*
 * How a leg carries its machine at one machine mass: the heights it keeps, the forces it may use
 * and the speeds it walks at. A leg holds one set for a light machine and one for a heavy one and
 * blends them by the machine's mass.
 */
using System;

namespace Simulation
{
    [Serializable]
    public sealed class LegMovementData
    {
        public float idealHeight = 2f;
        public float idealCrouchingHeight = 1f;
        public float idealHeightRange = 0.5f;
        public float jumpHeight = 3f;
        public float maxUpwardsForce = 30f;
        public float maxLateralForce = 20f;
        public float maxTurningForce = 10f;
        public float maxDampingForce = 10f;
        public float maxStoppedForce = 10f;
        public float movingTooFastForce = 5f;
        public float upwardsDampingForce = 5f;
        public float lateralDampForce = 5f;
        public float swaggerForce = 1f;
        public float maxLateralSpeed = 10f;
        public float maxWorkingSpeed = 15f;
    }
}
