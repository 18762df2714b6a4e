/*
 * The plasma cannon cube: its settings as set on its prefab (the blast: its radius, the damage at
 * its edge, how the blast grows with the flight time of the shot; the shot's range and time; the
 * hit effects and sounds) and a PlasmaCannonController built once it is injected. Start sets the
 * controller up; enabling and disabling equip and unequip it; Update ticks it and LateUpdate ends
 * the frame's shot.
 */
using System;
using Svelto.IoC;
using UnityEngine;

public sealed class PlasmaCannon : BaseWeapon
{
    public GameObject HitSelfPrefab;
    public GameObject SecondaryImpactPrefab;
    public GameObject SecondaryImpactPrefab_E;
    public GameObject SecondaryImpactElectroplatePrefab;
    public GameObject SecondaryImpactElectroplatePrefab_E;
    public int damageAtEdge;
    public float maxRange = float.MaxValue;
    public float maxTime = float.MaxValue;
    public float timeToFullDamage;
    public float explosionRadius;
    public float startingRadiusScale = 1f;
    public string chargeSound;
    public string chargeFinishedSound;
    public string failedFireSound;
    public SecondPlasmaShot secondPlasmaShot;

    private PlasmaCannonController plasmaCannonController;

    [Inject] internal AudioEventPlayer AudioEvents { private get; set; }

    internal override WeaponController GetController()
    {
        return plasmaCannonController;
    }

    public override void OnDependenciesInjected()
    {
        plasmaCannonController = new PlasmaCannonController(AudioEvents, this);
        base.OnDependenciesInjected();
    }

    private void Start()
    {
        plasmaCannonController.Setup(this);
    }

    private void OnEnable()
    {
        // Enabling can come before injection has built the controller.
        if (plasmaCannonController != null)
        {
            plasmaCannonController.OnEquip();
        }
    }

    private void OnDisable()
    {
        plasmaCannonController.OnUnequip();
    }

    private void Update()
    {
        plasmaCannonController.Tick();
    }

    private void LateUpdate()
    {
        plasmaCannonController.EndShot();
    }
}

/// <summary>
/// The settings of a plasma cannon's second shot, as set on its prefab; the cannon hands them on
/// with its other settings.
/// </summary>
[Serializable]
public sealed class SecondPlasmaShot
{
}
