/*
 * Where a machine's weapons aim: the point aimed at, the point the aim ray reaches within the
 * weapons' range, and whether it hit something there.
 */
using UnityEngine;

public class WeaponRaycast : MonoBehaviour
{
    public Vector3 aimPoint { get; set; }
    public Vector3 targetPoint { get; set; }
    public bool hitSomething { get; set; }
    public float maxRange { get; private set; }

    public void SetMaxRange(float range)
    {
        maxRange = range;
    }
}
