/*
 * A battle camera that orbits the machine it tracks: the mouse turns it around the machine's
 * pivot (the tracked transform raised by pivotHeight) and tilts it between minPitch and maxPitch,
 * and after each frame it sits distance behind the pivot looking at it. Derived cameras choose
 * what to track.
 */
using Svelto.ES.Legacy;
using UnityEngine;

namespace Simulation
{
    public abstract class SimulationCamera : MonoBehaviour, IAuthorityComponent, IInputComponent, IComponent
    {
        public float distance = 10f;
        public float pivotHeight = 2f;
        public float mouseSensitivity = 3f;
        public float minPitch = -20f;
        public float maxPitch = 70f;

        protected Transform _TrackingCube;
        protected Vector3 cameraPivotPoint;

        float _yaw;
        float _pitch = 15f;

        protected virtual void Start()
        {
            _yaw = transform.rotation.eulerAngles.y;
        }

        protected virtual void Update()
        {
            if (_TrackingCube != null)
            {
                cameraPivotPoint = _TrackingCube.position + Vector3.up * pivotHeight;
            }
        }

        void LateUpdate()
        {
            if (_TrackingCube == null)
            {
                return;
            }
            Quaternion rotation = Quaternion.Euler(_pitch, _yaw, 0f);
            transform.position = cameraPivotPoint - rotation * Vector3.forward * distance;
            transform.rotation = rotation;
        }

        public virtual void HandleCharacterInput(InputCharacterData input)
        {
            _yaw += input[CharacterInputAxis.MOUSE_X] * mouseSensitivity;
            _pitch = Mathf.Clamp(_pitch - input[CharacterInputAxis.MOUSE_Y] * mouseSensitivity, minPitch, maxPitch);
        }
    }
}
