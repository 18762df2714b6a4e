/*
 * A leg part. A machine with legs (like one with wings or hover blades) tips over more easily, so
 * its alignment rectifier rights it with the stronger torque.
 */
using UnityEngine;

namespace Simulation
{
    public sealed class CubeLeg : MonoBehaviour
    {
    }
}
