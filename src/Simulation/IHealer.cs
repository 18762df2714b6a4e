/*
 * Healer contract: initialise, report whether it is active and where it is, and expose its fusion
 * shield cylinder and sphere colliders.
 */
using UnityEngine;

namespace Simulation
{
    public interface IHealer
    {
        void InitHealer();
        bool IsActive();
        Vector3 GetPosition();
        FusionShieldCollider GetCylinder();
        FusionShieldCollider[] GetSpheres();
    }
}
