/*
 * Where the local player's weapons aim: each frame a ray from the camera through the middle of
 * the screen, as far as the weapons reach; the aim point is where it hits something, or its far
 * end when it hits nothing.
 */
using UnityEngine;

public sealed class PlayerWeaponRaycast : WeaponRaycast
{
    const float RangeWithoutWeapons = 1000f;

    void Update()
    {
        Camera camera = Camera.main;
        if (camera == null)
        {
            return;
        }
        Ray ray = camera.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
        float range = maxRange > 0f ? maxRange : RangeWithoutWeapons;
        RaycastHit hit;
        hitSomething = Physics.Raycast(ray, out hit, range, Layers.CollisionMask02);
        targetPoint = hitSomething ? hit.point : ray.origin + ray.direction * range;
        aimPoint = targetPoint;
    }
}
