/*
 * Links a rail-gun component to Unity's lifecycle. After injection it builds a RailGunWeapon
 * controller from the injected charge tracker and audio ticker. It then forwards Start, enable,
 * disable, Update and LateUpdate to that controller as Initialise, OnEquip, OnUnequip, Tick and
 * EndShot.
 */
using Svelto.Factories;
using Svelto.IoC;
using UnityEngine;

public sealed class RailGun : BaseWeapon
{
    public GameObject SuccessfulImpactElectroplatePrefab;
    public GameObject SuccessfulImpactElectroplatePrefab_E;
    public GameObject ImpactSelfPrefab;
    public GameObject chargingPrefab;
    public GameObject chargedPrefab;

    private RailGunWeapon railGunWeapon;

    [Inject] internal IGameObjectFactory GameObjectFactory { private get; set; }
    [Inject] internal ChunkStorage WeaponSettings { private get; set; }
    [Inject] internal AimPointTracker Charge { private get; set; }
    [Inject] internal DelayedEventTicker AudioEvents { private get; set; }

    internal override WeaponController GetController()
    {
        return railGunWeapon;
    }

    public override void OnDependenciesInjected()
    {
        railGunWeapon = new RailGunWeapon(Charge, AudioEvents, this);
        // The controller is created first, so it already exists when the base injection handling
        // runs.
        base.OnDependenciesInjected();
    }

    private void Start()
    {
        railGunWeapon.Initialise(this);
    }

    private void OnEnable()
    {
        // The controller exists only once OnDependenciesInjected has run, so until then there is
        // nothing to equip.
        if (railGunWeapon != null)
        {
            railGunWeapon.OnEquip();
        }
    }

    private void OnDisable()
    {
        railGunWeapon.OnUnequip();
    }

    private void Update()
    {
        railGunWeapon.Tick();
    }

    private void LateUpdate()
    {
        // LateUpdate runs after every Update in the frame, so EndShot always follows this frame's
        // Tick.
        railGunWeapon.EndShot();
    }
}
