/*
 * The part every weapon cube's script shares: the settings the weapon prefab carries (how far it
 * turns, its stats, accuracy, effects, how it is mounted, the transforms it turns with and the
 * prefabs it spawns on a hit) and the weapon's logic, which each kind of weapon builds once it is
 * injected and hands out under its own name (GetLogicHandler, GetController, GetBeamLogic); the
 * logic then gets the battle's services, its owner and its fire timing from here.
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

    [Inject] internal GameObjectPool Pool { private get; set; }
    [Inject] internal ZoomInputComponent InputEvents { private get; set; }
    [Inject] internal TargetObjectProvider TargetObjects { private get; set; }
    [Inject] internal BodyLookup Bodies { private get; set; }
    [Inject] internal CameraProbe ChunkLookup { private get; set; }
    [Inject] internal WeaponFireDispatcher FireDispatcher { private get; set; }
    [Inject] internal ITargetRegistry Targets { private get; set; }
    [Inject] internal TargetAssignments Teams { private get; set; }
    [Inject] internal TargetIndexTable TargetIndices { private get; set; }
    [Inject] internal TargetTransformRegistry TargetTransforms { private get; set; }
    [Inject] internal CubeDamageDistributor DamageDistributor { private get; set; }
    [Inject] internal ICommandFactory CommandFactory { private get; set; }

    /// <summary>
    /// The weapon's logic, built by the weapon before this runs, gets the battle's services.
    /// </summary>
    public virtual void OnDependenciesInjected()
    {
        WeaponController weapon = GetWeapon();
        if (weapon != null)
        {
            weapon.Initialize(Pool, InputEvents, TargetObjects, Bodies, ChunkLookup, FireDispatcher, Targets, Teams, TargetIndices,
                TargetTransforms, DamageDistributor, CommandFactory);
        }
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

    internal WeaponController GetTargeting()
    {
        return GetWeapon();
    }

    internal WeaponController GetEntityDescriptor()
    {
        return GetWeapon();
    }
}
