/*
 * Pauses the simulation of a computer-controlled machine while it is far from the camera: its
 * body becomes kinematic (its kinematic controller moves it along its path) and is simulated again
 * once it comes back within the visible distance.
 */
using UnityEngine;

public sealed class ToggleKinematicForVisibility : MonoBehaviour
{
    ToggleKinematicInfo _info = new ToggleKinematicInfo();
    Rigidbody _body;

    public bool isPaused { get; private set; }

    public void InitialiseKinematicVisibility(ToggleKinematicInfo info)
    {
        _info = info;
    }

    void Awake()
    {
        _body = GetComponentInChildren<Rigidbody>();
    }

    void Update()
    {
        Camera camera = Camera.main;
        if (camera == null)
        {
            return;
        }
        bool far = Vector3.Distance(camera.transform.position, transform.position) > _info.visibleDistance;
        if (far != isPaused)
        {
            isPaused = far;
            if (_body != null)
            {
                _body.isKinematic = far;
            }
        }
    }
}
