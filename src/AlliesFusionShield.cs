/*
 * Turns the capsule and sphere colliders set in the inspector into FusionShieldCollider values
 * built from each center and radius, destroys the Unity colliders, and serves those values with
 * the object's position and active flag to healing code.
 */
using UnityEngine;
using Simulation;
using Svelto.ES.Legacy;

public class AlliesFusionShield: MonoBehaviour, IComponent, IHealer
{
    public CapsuleCollider capsuleCollider;
    public SphereCollider[]   sphereColliders;

    FusionShieldCollider    capsule;
    FusionShieldCollider[]  spheres;

    /// <summary>
    /// Must run before GetCylinder or GetSpheres, which return null until it has run.
    /// </summary>
    public void InitHealer()
    {
        capsule = new FusionShieldCollider(capsuleCollider.center, capsuleCollider.radius);
        Destroy(capsuleCollider);

        spheres = new FusionShieldCollider[sphereColliders.Length];

        for (int i = 0; i < sphereColliders.Length; i++)
        {
            spheres[i] = new FusionShieldCollider(sphereColliders[i].center, sphereColliders[i].radius);
            Destroy(sphereColliders[i]);
        }
    }

    public bool IsActive()
    {
        const bool test = true;

        // Uses activeSelf, so an object under an inactive parent still reports active.
        return this.gameObject.activeSelf == test;
    }

    public Vector3 GetPosition()
    {
      return this.transform.position;
    }

    public FusionShieldCollider GetCylinder()
    {
        return capsule;
    }

    public FusionShieldCollider[] GetSpheres()
    {
        return spheres;
    }
}
