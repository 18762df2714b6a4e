/*
 * Stores one impact and, when executed, applies it as an impulse at a world point, skipping a body
 * that is missing or destroyed.
 */
using UnityEngine;
using Svelto.Command;

public sealed class ApplyImpactForceToRigidBodyCommand: ICommand
{
    Rigidbody _rigidBody;
    Vector3   _direction;
    Vector3   _position;
    float     _energy;

    public ApplyImpactForceToRigidBodyCommand(Rigidbody rigidBody, Vector3 direction, float energy, Vector3 position)
    {
        _rigidBody = rigidBody;
        _direction = direction;
        _energy = energy;
        _position = position;
    }

    public void Execute()
    {
        if (_rigidBody != null)
        {
          // Normalizing lets only energy set the magnitude: direction (0,0,4) with energy 10 gives
          // an impulse of (0,0,10).
          _rigidBody.AddForceAtPosition(_direction.normalized * _energy, _position, ForceMode.Impulse);
        }
    }
}
