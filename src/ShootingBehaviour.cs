/*
 * Drives an AI vehicle's fire input and aim point. Tick clears the fire flag every frame, and a
 * later ShootAt call in the same frame sets it again. ShootAt also aims at the target plus a
 * random offset that grows with distance.
 */
using UnityEngine;

public sealed class ShootingBehaviour
{
    private readonly Transform _transform;
    private readonly AIInputWrapper _input;
    private readonly AIWeaponRaycast _weapon;
    private readonly float _tanInaccuracy;

    public ShootingBehaviour(Transform transform, AIInputWrapper input, AIWeaponRaycast weapon, float aimInaccuracy)
    {
        _transform = transform;
        _input = input;
        _weapon = weapon;
        // Tangent of the spread angle in degrees, so distance times it is the per-axis offset
        // limit: 5 degrees gives about 0.0875, about 8.75 units at range 100.
        _tanInaccuracy = Mathf.Tan(aimInaccuracy * Mathf.Deg2Rad);
    }

    public void Tick(float dt)
    {
        _input.fire1 = 0;
    }

    public void ShootAt(Vector3 target)
    {
        _input.fire1 = 1;
        var dist = Vector3.Distance(target, _transform.position);
        var randomOffset = dist * _tanInaccuracy;

        // A target at the vehicle's own position gets no offset.
        if (dist > 0)
        {
            target = target + new Vector3(Random.Range(-randomOffset, randomOffset), Random.Range(-randomOffset, randomOffset), Random.Range(-randomOffset, randomOffset));
        }
        _weapon.aimPoint = target;
    }
}
