/*
 * The limits of the garage camera, which orbits the robot inside a capsule: how close it may
 * come, the capsule's radius and height, the pitch range and the rotation and zoom speeds. It
 * hands itself to the camera controller once its dependencies are in.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class CameraPreviewView : MonoBehaviour, ComponentBase2
{
    public float distanceMin = 2f;
    public float capsuleRadius = 10f;
    public float capsuleHeight = 6f;
    public float pitchMin = -10f;
    public float pitchMax = 60f;
    public float rotationSpeed = 90f;
    public float zoomSpeed = 10f;

    [Inject]
    internal CameraOrbitController CameraController { private get; set; }

    public void OnDependenciesInjected()
    {
        CameraController.SetPreviewView(this);
    }

    public float GetDistanceMin()
    {
        return distanceMin;
    }

    public float GetCapsuleRadius()
    {
        return capsuleRadius;
    }

    public float GetCapsuleHeight()
    {
        return capsuleHeight;
    }
}
