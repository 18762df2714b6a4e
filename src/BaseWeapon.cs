/*
 * The part every weapon cube's script shares: the settings the weapon prefab carries (how far it
 * turns, its stats, accuracy, effects, how it is mounted, the transforms it turns with and the
 * prefabs it spawns on a hit) and the weapon's logic, which each kind of weapon builds once it is
 * injected and hands out under its own name (GetLogicHandler, GetController, GetBeamLogic).
 */
using Svelto.IoC;
using UnityEngine;

public class BaseWeapon : MonoBehaviour, IInjectable
{
    public WeaponMoveLimits MoveLimits;
    public WeaponInfo WeaponStats;
    public WeaponAccuracy Accuracy;
    public WeaponEffects Effects;
    public MountMode MountingMode;
    public Transform HorizontalTransform;
    public Transform VerticalTransform;
    public WeaponHitEffects hitEffects;

    public virtual void OnDependenciesInjected()
    {
    }

    internal virtual WeaponController GetLogicHandler()
    {
        return null;
    }

    internal virtual WeaponController GetController()
    {
        return null;
    }

    internal virtual WeaponController GetBeamLogic()
    {
        return null;
    }

    internal WeaponController GetWeapon()
    {
        return GetLogicHandler() ?? GetController() ?? GetBeamLogic();
    }

    internal WeaponController __n386ab51d5451aeb3436c3bd6()
    {
        return GetWeapon();
    }
}
