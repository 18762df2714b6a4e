/*
 * One physical body of a built machine: the machine's object, the transform its cubes hang
 * under, and the rigidbody that moves them.
 */
using UnityEngine;

internal sealed class BodyPart
{
    public GameObject machineObject;
    public Rigidbody rigidbody;

    public BodyPart(GameObject machineObject, Rigidbody rigidbody)
    {
        this.machineObject = machineObject;
        this.rigidbody = rigidbody;
    }

    public GameObject root
    {
        get { return machineObject; }
    }

    public Rigidbody body
    {
        get { return rigidbody; }
    }

    public Rigidbody rigidBody
    {
        get { return rigidbody; }
    }

    public Rigidbody _transform
    {
        get { return rigidbody; }
    }

    public Rigidbody playerHandle
    {
        get { return rigidbody; }
    }

    public Rigidbody vehicleComponentController
    {
        get { return rigidbody; }
    }
}
